/*
 * Checks HtmlAnalysis against pages served by a one-shot HttpListener on a free loopback port, and
 * against a port where nothing listens. Each analysis starts with BeginGetHtml and is polled until
 * WrokStatus reports finish, giving up after 20 seconds. Title, KeyWords and Description are read
 * only after that.
 */
using System;
using System.Diagnostics;
using System.Net;
using System.Text;
using System.Threading;
using Lorbelio.WebControls;
using Xunit;

namespace Lorbelio.Tests
{
    public class HtmlAnalysisTests
    {
        static HtmlAnalysis Analyse(string url)
        {
            var analysis = new HtmlAnalysis();
            analysis.RequestUrl = url;
            analysis.BeginGetHtml();
            var wait = Stopwatch.StartNew();
            // Polls every 50 ms. The assert below fails the test if the loop ended on the timeout
            // rather than on finish.
            while (analysis.WrokStatus != HtmlAnalysis.Status.finish && wait.Elapsed.TotalSeconds < 20)
            {
                Thread.Sleep(50);
            }
            Assert.Equal(HtmlAnalysis.Status.finish, analysis.WrokStatus);
            return analysis;
        }

        static HtmlAnalysis Analyse(int status, string contentType, byte[] body)
        {
            int port = ExampleSite.FreePort();
            var listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            listener.Start();
            // Only the first request is answered, with the given status, content type and body.
            listener.BeginGetContext(ar =>
            {
                var response = listener.EndGetContext(ar).Response;
                response.StatusCode = status;
                response.ContentType = contentType;
                response.OutputStream.Write(body, 0, body.Length);
                response.Close();
            }, null);

            HtmlAnalysis analysis = Analyse("http://127.0.0.1:" + port + "/");
            // The listener is closed after the analysis has finished, by which time the request
            // has been answered.
            listener.Close();
            return analysis;
        }

        [Fact]
        public void TitleAndMetaComeFromThePage()
        {
            string page = "<html><head><title> Lorbelio page </title>"
                + "<meta name=\"keywords\" content=\"docx,pager\" />"
                + "<meta name=\"description\" content=\"Web Forms parts\" /></head><body></body></html>";
            HtmlAnalysis analysis = Analyse(200, "text/html; charset=utf-8", Encoding.UTF8.GetBytes(page));
            Assert.Equal("Lorbelio page", analysis.Title);
            Assert.Equal("docx,pager", analysis.KeyWords);
            Assert.Equal("Web Forms parts", analysis.Description);
        }

        [Fact]
        public void Iso88591OrUnknownCharsetIsReadAsGb2312AndMissingMetaIsDots()
        {
            byte[] page = Encoding.GetEncoding("GB2312").GetBytes("<html><head><title>文档</title></head></html>");
            // The bytes are GB2312 though the header says ISO-8859-1, so the title matches only if
            // that charset is decoded as GB2312.
            HtmlAnalysis analysis = Analyse(200, "text/html; charset=ISO-8859-1", page);
            Assert.Equal("文档", analysis.Title);
            Assert.Equal("......", analysis.KeyWords);
            Assert.Equal("......", analysis.Description);
            Assert.Equal("文档", Analyse(200, "text/html; charset=x-unknown", page).Title);
        }

        [Fact]
        public void AnErrorStatusOrARefusedConnectionFinishesWithNoTitle()
        {
            Assert.Null(Analyse(404, "text/html", Encoding.UTF8.GetBytes("<title>Not found</title>")).Title);
            // Nothing listens on a freshly freed port, so the connection is expected to be
            // refused.
            Assert.Null(Analyse("http://127.0.0.1:" + ExampleSite.FreePort() + "/").Title);
        }
    }
}
