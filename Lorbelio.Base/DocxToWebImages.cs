/*
 * Serves one picture from a server-side .docx as JPEG: the query's relationship id is looked up in
 * the main document's relationships part, and the image part it targets is decoded and re-encoded
 * into the response.
 */
using System;
using System.Linq;
using System.Web;
using System.IO;
using System.IO.Packaging;
using System.Xml;
using System.Xml.Linq;
using System.Drawing.Imaging;
using System.Drawing;

namespace Lorbelio.Base
{
    public class DocxToWebImages : System.Web.IHttpHandler
    {

        public bool IsReusable
        {
            get { return true; }
        }

        public void ProcessRequest(HttpContext context)
        {
            string fileUrl = context.Request.QueryString["Docx"];
            string rId = context.Request.QueryString["RId"];
            PackageBase m_packageBase = new PackageBase(context.Server.MapPath(fileUrl), System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.Read);
            XElement m_Xelement = XElement.Load(System.Xml.XmlReader.Create(m_packageBase.GetPartStream(new Uri("/word/_rels/document.xml.rels", UriKind.Relative))));


            // Single throws unless exactly one relationship has this Id; Target is relative to
            // /word/, hence the prefix below.
            string targetImageUrl = m_Xelement.Elements().Where(s => s.Attribute("Id").Value == rId).Select(s => s.Attribute("Target").Value).Single();

            context.Response.ContentType = "image/jpeg";
            System.Drawing.Image image = System.Drawing.Image.FromStream(m_packageBase.GetPartStream(new Uri("/word/" + targetImageUrl, UriKind.Relative)));
            image.Save(context.Response.OutputStream, ImageFormat.Jpeg);
            image.Dispose();
            // Closed only after the image is disposed, since an Image read by FromStream needs its
            // stream open.
            m_packageBase.Clsoe();
        }
    }
}
