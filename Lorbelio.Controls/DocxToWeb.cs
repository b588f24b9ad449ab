/*
 * Renders a .docx file as HTML inside a page. When DocxDocument is set, it opens the package
 * read-only and reads its main document part. It then loads the XSLT stylesheet named by DocxTrans
 * and edits the template matching w:pict in memory, so each picture's src becomes an image URL
 * that carries the encoded document path and the picture's relationship id. Finally it compiles
 * the stylesheet and transforms the document straight into the page output.
 */
using System;
using System.IO;
using System.Web.UI;
using System.Web;
using System.ComponentModel;
using System.Xml;
using System.Xml.Linq;
using System.Linq;

namespace Lorbelio.Controls
{
    public class DocxToWeb : Control
    {
        /// <summary>
        /// Captured once, when the control is constructed, from the request current at that time;
        /// Render uses it to map the stylesheet path and to URL-encode the document path.
        /// </summary>
        private HttpContext currentContext = HttpContext.Current;

        string docxDocument, docxTrans;
        /// <summary>
        /// docx文档路径
        /// </summary>
        [Bindable(true), Description("docx文件路径,非绝对物路路径")]
        public virtual string DocxDocument
        {
            get { return docxDocument; }
            set { docxDocument = value; }
        }
        /// <summary>
        /// Word文档(xslt格式化文档)
        /// </summary>
        [Bindable(true), Description("docx格式化文档(xslt格式)")]
        public virtual string DocxTrans
        {
            get { return docxTrans; }
            set { docxTrans = value; }
        }

        /// <summary>
        /// 直接输出流
        /// HTML属性编写呈现到客户端所要使用的 System.Web.UI.HtmlTextWriter 的引用。
        /// </summary>
        /// <param name="writer"></param>
        protected override void Render(HtmlTextWriter writer)
        {
            // With no document path set, the control writes nothing at all.
            if (!string.IsNullOrEmpty(docxDocument))
            {
                // Both properties hold virtual paths that are mapped to physical files; read
                // sharing lets other requests open the same file at once.
                PackageBase package = new PackageBase(Context.Server.MapPath(docxDocument),
                    FileMode.Open, FileAccess.Read, FileShare.Read);

                XmlReader xmlReader = System.Xml.XmlReader.Create(package.GetPartStream(new Uri("/Word/Document.xml", UriKind.Relative)));

                XElement xRoot = XElement.Load(currentContext.Server.MapPath(docxTrans));

                XNamespace ns = "http://www.w3.org/1999/XSL/Transform";

                // Every top-level xsl:template must carry a match attribute, since Value is read
                // without a null check; only an exact "w:pict" match is kept.
                var templates = xRoot.Elements(ns + "template").Where(s => s.Attribute("match").Value == "w:pict");

                var xEle = templates.Descendants(ns + "attribute").Where(s => s.Attribute("name").Value == "src");

                // First throws if no such src attribute exists. The fixed text ends in "rId=", and
                // the value-of added next appends the picture's id at transform time, e.g.
                // "/docs/a.docx" with id rId5 gives ...?Docx=%2fdocs%2fa.docx&rId=rId5.
                xEle.First().Value = string.Format("/DocxToWeb/DocxToWeb.aspx?Docx={0}&rId=", currentContext.Server.UrlEncode(docxDocument));

                xEle.First().Add(

                new XElement(ns + "value-of", new XAttribute("select", "v:shape/v:imagedata/@r:id")));

                System.Xml.Xsl.XslCompiledTransform xslcon = new System.Xml.Xsl.XslCompiledTransform();

                // The edited tree is compiled from memory, so the stylesheet file on disk stays
                // unchanged; compilation is repeated on every render.
                xslcon.Load(xRoot.CreateReader());
  
                xslcon.Transform(xmlReader, null, writer);

                package.Clsoe();
            }
        }
    }
}
