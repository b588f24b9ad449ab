/*
 * Serves one picture embedded in a .docx as a JPEG. It takes the document's virtual path from the
 * Docx query value and a relationship id from RId. It finds that id in the main document's
 * relationships part, opens the target part under /word/, and re-encodes the image into the
 * response.
 */
using System;
using System.Web;
using Lorbelio.Controls;
using System.Xml.Linq;
using System.Linq;
using System.IO;
using System.Drawing.Imaging;

namespace Lorbelio.Controls
{
    public class DocxToWebImages : IHttpHandler
    {
        /// <summary>
        /// One instance may serve many requests, which holds because ProcessRequest keeps all its
        /// state in locals.
        /// </summary>
        public bool IsReusable
        {
            get
            {
                return true;
            }
        }

        public void ProcessRequest(HttpContext context)
        {
            string path, rId,imageSourceUrl;

            path = context.Request.QueryString["Docx"];

            rId = context.Request.QueryString["RId"];

            // The lookup that follows uses Single, so it throws unless exactly one relationship
            // carries the requested id.
            PackageBase package = new PackageBase(context.Server.MapPath(path),
                 FileMode.Open, FileAccess.Read, FileShare.Read);

            //获取当前文档包含的资源
            XElement xelement = XElement.Load(System.Xml.XmlReader.Create(package.GetPartStream(new Uri("/word/_rels/document.xml.rels", UriKind.Relative))));

            //获取资源文件对应地址
            imageSourceUrl=xelement.Elements().Where(s => s.Attribute("Id").Value == rId)
                .Select(s => s.Attribute("Target").Value).Single();

            context.Response.ContentType = "image/jpeg";
            
            // Target is relative to the word folder, e.g. media/image1.png opens
            // /word/media/image1.png; whatever its source format, the picture is re-encoded as
            // JPEG to match the content type.
            System.Drawing.Image image=System.Drawing.Image.FromStream(package.GetPartStream(new Uri("/word/" + imageSourceUrl, UriKind.Relative)));
          
            image.Save(context.Response.OutputStream,ImageFormat.Jpeg);

            image.Dispose();

            package.Clsoe();
        }
    }
}
