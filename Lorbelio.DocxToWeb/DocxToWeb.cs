/*
 * Renders the main document part of a .docx file as HTML by running an XSLT stylesheet over it and
 * writing the output straight to the page. Before the transform, the stylesheet is loaded into
 * memory and the src attribute in its w:pict template is rewritten. Images then point at a handler
 * page keyed by the document path and the relationship id. Nothing is rendered when DocxDocument
 * is empty.
 */
namespace Lorbelio.DocxToWeb
{
    using System;
    using System.Web;
    using System.Web.UI;
    using System.ComponentModel;
    using System.Xml;
    using System.Linq;
    using System.Xml.Linq;
    using System.Xml.Xsl;

    public class DocxToWeb : Control
    {
        /// <summary>
        /// Captured when the control is constructed; Render uses it to map the stylesheet path.
        /// </summary>
        HttpContext currentContext = HttpContext.Current;

        string docxDocument;
        string docxTrans;

        [Description("docx文件路径,非绝对物路路径")]
        [Bindable(true)]
        public virtual string DocxDocument
        {
            get
            {
                return docxDocument;
            }
            set
            {
                docxDocument = value;
            }
        }

        [Description("docx格式化文档(xslt格式)")]
        [Bindable(true)]
        public virtual string DocxTrans
        {
            get
            {
                return docxTrans;
            }
            set
            {
                docxTrans = value;
            }
        }

        protected override void Render(HtmlTextWriter writer)
        {
            if (!string.IsNullOrEmpty(docxDocument))
            {
                PackageBase baseStream = new PackageBase(Context.Server.MapPath(docxDocument), System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.Read);
                XmlReader reader = XmlReader.Create(baseStream.GetPartStream(new Uri("/Word/Document.xml", UriKind.Relative)));

                //准备Xsl格式化文件
                var docxTransXslt = XElement.Load(currentContext.Server.MapPath(docxTrans));
                // The stylesheet must contain an xsl:template matching w:pict that holds an
                // xsl:attribute named src, or First() below throws.
                var pictAttribute = from s in docxTransXslt.Elements("{http://www.w3.org/1999/XSL/Transform}template")
                                    where s.Attribute("match").Value == "w:pict"
                                    select s;

                var imgAttribute = from s in pictAttribute.Descendants("{http://www.w3.org/1999/XSL/Transform}attribute")
                                   where s.Attribute("name").Value == "src"
                                   select s;
                // The src becomes the handler URL with the URL-encoded document path, and the
                // appended value-of adds the image's relationship id at transform time.
                imgAttribute.First().Value = string.Format("/DocxToWeb/DocxToWeb.aspx?Docx={0}&rId=", currentContext.Server.UrlEncode(docxDocument));
                imgAttribute.First().Add(new XElement("{http://www.w3.org/1999/XSL/Transform}value-of", new XAttribute("select", "v:shape/v:imagedata/@r:id")));

                XslCompiledTransform trans = new XslCompiledTransform();
                trans.Load(docxTransXslt.CreateReader());
                trans.Transform(reader, null,writer);
                baseStream.Clsoe();
            }
        }
    }
}
