/*
 * Checks the running example site over HTTP by scraping its HTML with regular expressions: the
 * docx renderings, the picture link, the pagers, the MVC master page and the tree views'
 * postbacks. The xunit class fixture shares one ExampleSite instance among all tests here, so the
 * site starts once. Postbacks are simulated by copying a fresh page's hidden fields and setting
 * the event target and argument.
 */
using System.Collections.Specialized;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Web;
using Xunit;

namespace Lorbelio.Tests
{
    public class ExampleSiteTests : IClassFixture<ExampleSite>
    {
        readonly ExampleSite site;

        public ExampleSiteTests(ExampleSite site)
        {
            this.site = site;
        }

        /// <summary>
        /// Returns the inner HTML of the first element written exactly as &lt;tag id="id"&gt;. When
        /// nothing matches it returns an empty string, because a failed Match yields an empty group
        /// value. The lazy match stops at the first closing tag of that name.
        /// </summary>
        static string Element(string html, string tag, string id)
        {
            return Regex.Match(html, "<" + tag + " id=\"" + id + "\">(.*?)</" + tag + ">", RegexOptions.Singleline).Groups[1].Value;
        }

        static string Links(string html)
        {
            // Turns each pager link into its text, followed by :number when the text differs from
            // the page number, and * when the style has the highlight colour. For example, a link
            // to page 30 labelled Last becomes Last:30, and current page 12 becomes 12*.
            return string.Join(" ", Regex.Matches(html, "<a href=\"/Default.aspx\\?page=(\\d+)\"([^>]*)>([^<]*)</a>").Cast<Match>()
                .Select(m => m.Groups[3].Value + (m.Groups[3].Value == m.Groups[1].Value ? "" : ":" + m.Groups[1].Value)
                    + (m.Groups[2].Value.Contains("background-color:#0099FF") ? "*" : "")));
        }

        string Get(string path)
        {
            return new WebClient { Encoding = Encoding.UTF8 }.DownloadString(site.Url + path);
        }

        string Post(string target, string argument)
        {
            // A fresh GET supplies the current hidden fields, such as the view state, which an
            // ASP.NET postback sends back.
            string page = Get("/Default.aspx");
            var form = new NameValueCollection();
            foreach (Match m in Regex.Matches(page, "<input type=\"hidden\" name=\"([^\"]+)\" id=\"[^\"]+\" value=\"([^\"]*)\""))
            {
                // Values are HTML-decoded because the page encodes attribute text, and
                // UploadValues encodes them again for the form body.
                form[m.Groups[1].Value] = HttpUtility.HtmlDecode(m.Groups[2].Value);
            }
            form["__EVENTTARGET"] = target;
            form["__EVENTARGUMENT"] = argument;
            // Only the AjaxPostBack paragraph's content is returned, so tests compare exactly what
            // the page wrote there.
            return Element(Encoding.UTF8.GetString(new WebClient().UploadValues(site.Url + "/Default.aspx", form)), "p", "AjaxPostBack");
        }

        [Fact]
        public void EachDocxToWebRendersTheTextAndAPictureLink()
        {
            string page = Get("/Default.aspx");
            foreach (string id in new[] { "DocxToWeb", "WebControls", "Controls" })
            {
                string docx = Element(page, "div", id);
                Assert.Contains("<p>Lorbelio sample text</p>", docx);
                string src = HttpUtility.HtmlDecode(Regex.Match(docx, "<img src=\"([^\"]*)\"").Groups[1].Value);
                Assert.Equal("/DocxToWeb/DocxToWeb.aspx?Docx=" + HttpUtility.UrlEncode("/docs/sample.docx") + "&rId=rId7", src);
            }
            // Element also returns empty when the div is absent, so this passes whether NoDocument
            // renders empty or not at all.
            Assert.Equal("", Element(page, "div", "NoDocument"));
        }

        [Fact]
        public void PictureLinkServesTheEmbeddedPictureAsJpeg()
        {
            var client = new WebClient();
            byte[] picture = client.DownloadData(site.Url + "/DocxToWeb/DocxToWeb.aspx?Docx=%2fdocs%2fsample.docx&rId=rId7");
            Assert.Equal("image/jpeg", client.ResponseHeaders["Content-Type"]);
            using (var image = Image.FromStream(new MemoryStream(picture)))
            {
                Assert.Equal(ImageFormat.Jpeg, image.RawFormat);
                Assert.Equal(new Size(64, 32), image.Size);
            }
        }

        [Fact]
        public void PagersLinkTenPagesAroundTheCurrentOne()
        {
            string page = Get("/Default.aspx");
            // The WebControls pager lists pages in descending order with English captions, and the
            // Controls pager lists them ascending with Chinese captions. Both highlight page 12.
            // The OnePagePager span must render empty.
            Assert.Equal("Last:30 PageUp:13 17 16 15 14 13 12* 11 10 9 8 PageDown:11 First:1", Links(Element(page, "span", "WebControlsPager")));
            Assert.Equal("第一页:1 8 9 10 11 12* 13 14 15 16 17 末页:30", Links(Element(page, "span", "ControlsPager")));
            Assert.Equal("", Element(page, "span", "OnePagePager"));
        }

        [Fact]
        public void MasterPageSetsTitleAndMetaFromViewData()
        {
            string page = Get("/Home/Index");
            Assert.Matches(@"<title>\s*Lorbelio MVC\s*</title>", page);
            Assert.Contains("<meta name=\"KeyWords\" content=\"Lorbelio,MVC\"", page);
            Assert.Contains("<meta name=\"Description\" content=\"示例门户[lorbelio.example]", page);
        }

        [Fact]
        public void ShowgenusPostBackRaisesOnAjaxPostBackOfEachTreeView()
        {
            Assert.Equal("Lorbelio.WebControls showgenus$42", Post("WebControlsTree", "showgenus$42"));
            Assert.Equal("Lorbelio.Controls showgenus$42", Post("ControlsTree", "showgenus$42"));
        }

        [Fact]
        public void NodeSelectStillGoesToTheBaseTreeView()
        {
            // Unlike showgenus$ arguments, a sel| argument must leave the AjaxPostBack paragraph
            // empty.
            Assert.Equal("", Post("WebControlsTree", "sel|0"));
            Assert.Equal("", Post("ControlsTree", "sel|0"));
        }
    }
}
