/*
 * Renders the main document part of a Word package as HTML by running it through an XSLT
 * stylesheet, both files named by app-relative paths that are mapped to disk at render time.
 * Before compiling the stylesheet, it rewrites the template that matches w:pict so that each
 * picture's src points to a handler page, carrying the document path and the image's relationship
 * id. Nothing is rendered while DocxDocument is empty.
 */
using System;
using System.Linq;
using System.Web.UI;
using Lorbelio.Base;
using System.Web.UI.WebControls;
using System.IO;
using System.Xml;
using System.Xml.Xsl;
using System.Xml.Linq;
using System.Web;
using System.ComponentModel;

namespace Lorbelio.WebControls
{
    public class DocxToWeb : Control
    {
        /// <summary>
        /// Captured when the control is constructed, so the control must be created during a
        /// request; Render reads the server from this field for the stylesheet and from Context for
        /// the document.
        /// </summary>
        HttpContext currentContext = HttpContext.Current;
        string docxDocument;

        [Description("docx文件路径,非绝对物路路径")]
        [Bindable(true)]
        public virtual string DocxDocument
        {
            get { return docxDocument; }
            set { docxDocument = value; }
        }
        string docxTrans;

        [Description("docx格式化文档(xslt格式)")]
        [Bindable(true)]
        public virtual string DocxTrans
        {
            get { return docxTrans; }
            set { docxTrans = value; }
        }
  
        protected override void Render(HtmlTextWriter writer)
        {
            if (!string.IsNullOrEmpty(docxDocument))
            {
                PackageBase package = new PackageBase(Context.Server.MapPath(docxDocument), FileMode.Open, FileAccess.Read, FileShare.Read);
                XmlReader reader = XmlReader.Create(package.GetPartStream(new Uri("/Word/Document.xml", UriKind.Relative)));
                // Loaded as an XElement rather than straight into XslCompiledTransform, so that
                // the picture template can be edited before compiling.
                XElement xsltLoader = XElement.Load(currentContext.Server.MapPath(docxTrans));
                // Only a template whose match attribute is exactly "w:pict" is picked.
                var templateElementQuery = from s in xsltLoader.Elements("{http://www.w3.org/1999/XSL/Transform}template")
                                           where s.Attribute("match").Value == "w:pict"
                                           select s;

                var attributeQuery = from s in templateElementQuery.Descendants("{http://www.w3.org/1999/XSL/Transform}attribute")
                                    where s.Attribute("name").Value == "src"
                                    select s;
                // First() throws if there is no such template or no xsl:attribute named src in it;
                // this literal becomes the fixed head of every image URL.
                attributeQuery.First().Value = string.Format("/DocxToWeb/DocxToWeb.aspx?Docx={0}&rId=", currentContext.Server.UrlEncode(docxDocument));
                // The appended value-of adds each picture's relationship id at transform time, so
                // a picture with id rId5 gets a src ending in "&rId=rId5".
                attributeQuery.First().Add(new XElement("{http://www.w3.org/1999/XSL/Transform}value-of", new XAttribute("select", "v:shape/v:imagedata/@r:id")));
                XslCompiledTransform xslt = new XslCompiledTransform();
                xslt.Load(xsltLoader.CreateReader());
                // The HTML output goes straight into the page's writer.
                xslt.Transform(reader, null, writer);
                package.Clsoe();
            }
        }
    }
}
