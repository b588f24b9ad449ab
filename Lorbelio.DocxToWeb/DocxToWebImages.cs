/*
 * An HTTP handler that opens the .docx package at the server path given by the Docx query value
 * and finds the relationship whose Id matches RId in the main document's relationships part. It
 * then streams that relationship's target part back to the client, decoded as an image and
 * re-encoded as JPEG.
 */
namespace Lorbelio.DocxToWeb
{
    using System.Linq;
    using System.Web;
    using System.Xml.Linq;
    using System.Xml;
    using System.IO;
    using System;
    using System.Drawing;

    public class DocxToWebImages : IHttpHandler
    {
        public bool IsReusable
        {
            get
            {
                return true;
            }
        }

        public void ProcessRequest(HttpContext context)
        {
            string docx = context.Request.QueryString["Docx"];
            string rId = context.Request.QueryString["RId"];
            PackageBase baseStream = new PackageBase(context.Server.MapPath(docx), FileMode.Open, FileAccess.Read, FileShare.Read);
            var documentRels = XElement.Load(XmlReader.Create(baseStream.GetPartStream(new Uri("/word/_rels/document.xml.rels", UriKind.Relative))));
            // Single throws unless exactly one relationship has the requested Id, so an unknown or
            // repeated RId fails the request.
            var target = documentRels.Elements().Where(s => s.Attribute("Id").Value == rId).Select(s => s.Attribute("Target").Value).Single();
            context.Response.ContentType = "image/jpeg";
            // Targets are relative to the word folder, so a target of media/a.png is read from
            // /word/media/a.png.
            Image image = Image.FromStream(baseStream.GetPartStream(new Uri("/word/" + target, UriKind.Relative)));
            image.Save(context.Response.OutputStream, System.Drawing.Imaging.ImageFormat.Jpeg);
            image.Dispose();
            // Closing the package comes after Save, because the image reads from a part stream of
            // this package.
            baseStream.Clsoe();
        }
    }
}
