/*
 * Fills the head of every page using this MVC master from ViewData before the page loads: the
 * Title entry sets the page title, KeyWords and Description become meta tags with fixed Chinese
 * text as fallback, and a Content-Type meta is always added.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.Mvc;

namespace Lorbelio.Base
{
    public class LorbelioMasterPage: ViewMasterPage
    {
        protected override void OnLoad(EventArgs e)
        {
            // A missing Title entry leaves the page title as the markup set it.
            if (ViewData["Title"] != null)
            {
                Page.Title = ViewData["Title"].ToString();
            }

            HtmlMeta m_KeyWordsMeta = new HtmlMeta();
            m_KeyWordsMeta.Name = "KeyWords";
            m_KeyWordsMeta.Content = ViewData["KeyWords"] != null ? ViewData["KeyWords"].ToString() : "示例门户,Lorbelio,lorbelio.example，开源社区";
            // Page.Header is non-null only when the master's head element runs at server.
            Page.Header.Controls.Add(m_KeyWordsMeta);

            HtmlMeta m_DescriptionMeta = new HtmlMeta();
            m_DescriptionMeta.Name = "Description";
            m_DescriptionMeta.Content = ViewData["Description"] != null ? ViewData["Description"].ToString() : "示例门户[lorbelio.example]是一款最好的社区开源软件,完全免费，由Wtbol.example独家制作维护";
            Page.Header.Controls.Add(m_DescriptionMeta);

            HtmlMeta m_HtmlMeta = new HtmlMeta();
            m_HtmlMeta.HttpEquiv = "Content-Type";
            m_HtmlMeta.Content = "text/html,charset=utf-8";
            Page.Header.Controls.Add(m_HtmlMeta);
            base.OnLoad(e);
        }
    }
}
