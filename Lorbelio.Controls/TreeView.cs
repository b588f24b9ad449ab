/*
 * Extends the standard TreeView so that a postback argument whose first '$'-separated field is
 * "showgenus", in any case, raises OnAjaxPostBack instead of normal tree handling. Handlers can
 * read the whole argument through AjaxPostBackEventArgs.
 */
using System;
using System.ComponentModel;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Lorbelio.Controls
{
    [ToolboxData("<{0}:treeView runat=server></{0}:treeView>")]
    [DefaultProperty("Text")]
    public class treeView : TreeView
    {
        [Description("自定义ajax回发事件")]
        public event System.EventHandler OnAjaxPostBack;
        string ajaxPostBackEventArgs;

        [Description("ajax.net回发的参数")]
        public string AjaxPostBackEventArgs
        {
            get { return ajaxPostBackEventArgs; }
        }

        protected override void RaisePostBackEvent(string eventArgument)
        {
            if (eventArgument != null)
            {
                string[] argument = eventArgument.Split(new char[] { '$' });

                switch (argument[0].ToLower())
                {
                    case "showgenus":
                        {
                            AjaxCallBack(new EventArgs(), eventArgument);
                        } return;
                    default: break;

                }
            }
            // Any other argument, or a null one, goes to the base tree view.
            base.RaisePostBackEvent(eventArgument);
        }
        protected virtual void AjaxCallBack(EventArgs e, string eventArgument)
        {
            if (OnAjaxPostBack != null)
            {
                // The argument is stored only when a handler is attached, so otherwise the
                // property keeps its earlier value.
                this.ajaxPostBackEventArgs = eventArgument;
                OnAjaxPostBack(this, e);
            }
        }

    }
}
