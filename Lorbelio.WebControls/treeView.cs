/*
 * TreeView that takes postback arguments whose first '$'-separated part is "showgenus", in any
 * case, away from the base handler. Instead it raises OnAjaxPostBack and exposes the whole
 * argument through AjaxPostBackEventArgs.
 */
using System;
using System.ComponentModel;
using System.Web.UI;
namespace Lorbelio.WebControls
{
    [
    DefaultProperty("Text"),
    ToolboxData("<{0}:treeView runat=server></{0}:treeView>")
    ]
    public class treeView : System.Web.UI.WebControls.TreeView
    {
        [Description("自定义ajax回发事件")]
        public event EventHandler OnAjaxPostBack;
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
                // For "ShowGenus$12", args[0] is "ShowGenus", which matches once lowercased; the
                // full string, not just the tail, is passed on.
                string[] args = eventArgument.Split(new char[] { '$' });
                switch (args[0].ToLower())
                {
                    case "showgenus":
                        AjaxCallBack(new EventArgs(), eventArgument);
                        return;
                    default: break;
                }
            }
            // The base handler runs for every argument but the custom ones, which it cannot read.
            base.RaisePostBackEvent(eventArgument);
        }

        /// <summary>
        /// Overridable; the argument is stored only when a handler is attached, so without one
        /// AjaxPostBackEventArgs keeps its old value.
        /// </summary>
        protected virtual void AjaxCallBack(EventArgs e, string eventArgument)
        {
            if (OnAjaxPostBack != null)
            {
                ajaxPostBackEventArgs = eventArgument;
                OnAjaxPostBack(this, e);
            }
        }
    }

}
