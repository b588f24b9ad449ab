/*
 * Fetches a web page and pulls its title, meta description and meta keywords out of the HTML, and
 * can also load the page in a WebBrowser and save a PNG snapshot of it. BeginGetHtml starts an
 * asynchronous request, and OnResponse later runs on a callback thread, stores the HTML and sets
 * the status to finish. Callers poll WrokStatus for that before reading. Each of the Title,
 * Description and KeyWords getters reruns its regex on every read; while the HTML is null it
 * returns whatever value was last set. BeginGetImage runs synchronously and needs the STA thread
 * that WebBrowser requires.
 */
using System;
using System.Text;
using System.Windows.Forms;
using System.Net;
using System.IO;
using System.Text.RegularExpressions;
using System.Drawing;
using System.Runtime.InteropServices;

namespace Lorbelio.WebControls
{
    public class HtmlAnalysis
    {
        delegate void BeginGetDelegate();
        string requestUrl;

        public string RequestUrl
        {
            get { return requestUrl; }
            set { requestUrl = value; }
        }
        string title;

        public string Title
        {
            get
            {
                MatchTitle();
                return title;
            }
            set { title = value; }
        }
        string description;

        public string Description
        {
            get
            {
                MatchDescription();
                return description;
            }
            set { description = value; }
        }
        string keyWords;

        public string KeyWords
        {
            get
            {
                MatchKeyWords();
                return keyWords;
            }
            set { keyWords = value; }
        }

        /// <summary>
        /// Starts as runing. Only OnResponse changes it, to finish, on every path. Volatile so that
        /// a polling thread sees the write made on the callback thread.
        /// </summary>
        volatile Status status = Status.runing;

        public Status WrokStatus
        {
            get { return status; }
        }

        public enum Status
        {
            runing,
            finish
        }
        string thumbImage;

        public string ThumbImage
        {
            get { return thumbImage; }
            set { thumbImage = value; }
        }

        string html;

        public void BeginGetImage()
        {
            WebBrowser wb = new WebBrowser();
            // Initial viewport; the loops below resize it to fit the rendered page.
            wb.Width = 1024;
            wb.Height = 768;
            wb.AllowNavigation = true;
            wb.ScrollBarsEnabled = true;
            wb.ScriptErrorsSuppressed = true;
            wb.Navigate(requestUrl);
            // Pumps messages, because the control only advances its load while messages are
            // processed; there is no timeout.
            while (!(wb.ReadyState == WebBrowserReadyState.Complete))
            {
                Application.DoEvents();
            }
            // Fits the width to the body's scroll width, but stops once the width drops below 800.
            // A 1200 px page gives width 1200; a 600 px page sets width 600 once, and then 600 <
            // 800 ends the loop.
            while (wb.Width != wb.Document.Body.ScrollRectangle.Width&&wb.Width>=800)
            {
                wb.Width = wb.Document.Body.ScrollRectangle.Width;
            }
            // Grows the height until the whole page is visible, so the snapshot covers the full
            // page length.
            while (wb.Height != wb.Document.Body.ScrollRectangle.Height)
            {
                wb.Height = wb.Document.Body.ScrollRectangle.Height;
            }
            wb.Width += 20;
            wb.ScrollBarsEnabled = false;
            // The rectangle uses the final control size, including the extra 20 px of width.
            Bitmap bit = TakeSnapshot(wb.ActiveXInstance, new Rectangle(0, 0, wb.Width, wb.Height));
            
            // thumbImage is used as the output file path.
            bit.Save(thumbImage, System.Drawing.Imaging.ImageFormat.Png);
            bit.Dispose();
            wb.Dispose();
        }

        public void BeginGetHtml()
        {
            HttpWebRequest req = (HttpWebRequest)WebRequest.Create(requestUrl);
            req.AllowAutoRedirect = true;
            req.UserAgent = "Mozilla/4.0 (compatible; MSIE 7.0; Windows NT 5.1; .NET CLR 2.0.50727; .NET CLR 3.0.04506.648; .NET CLR 3.5.21022; .NET CLR 3.5.30428; .NET CLR 3.0.4506.2152; .NET CLR 3.5.30729)";
            // The response is handled in OnResponse on a callback thread; the request travels as
            // the async state.
            req.BeginGetResponse(new AsyncCallback(OnResponse), req);
        }

        void OnResponse(IAsyncResult ar)
        {
            HttpWebRequest req = (HttpWebRequest)ar.AsyncState;
            HttpWebResponse res;
            try
            {
                // HttpWebRequest reports non-success statuses as a WebException, so those go to
                // the catch block.
                res = (HttpWebResponse)req.EndGetResponse(ar);
            }
            catch (WebException ex)
            {
                // An error status or a failed connection also finishes, with no html read.
                if (ex.Response != null)
                {
                    ex.Response.Close();
                }
                status = Status.finish;
                return;
            }

            // Only a 200 response body is read; any other status leaves html unchanged but still
            // finishes.
            if (res.StatusCode == HttpStatusCode.OK)
            {
                // The response's CharacterSet comes from the Content-Type header, and GetEncoding
                // maps it to an encoding.
                string charSet = res.CharacterSet;

                Stream strm = res.GetResponseStream();
                StreamReader downStrm = new StreamReader(strm, GetEncoding(charSet));
                html = downStrm.ReadToEnd();

                strm.Close();
                strm.Dispose();
                downStrm.Close();
                downStrm.Dispose();
            }
            res.Close();
            req.Abort();
            status = Status.finish;
        }
        #region 内部函数
        void MatchTitle()
        {
            if (html != null)
            {
                // Split keeps captured groups, so "<p><title> Hi </title>" splits into "<p>",
                // "<title>", " Hi ", "</title>", "", and parts[2] is the first title's text. When
                // there is no match, Split returns the whole string as its only element and the
                // else branch runs.
                Regex reg = new Regex(@"(<title>)([\S\s]+?)(</title>)", RegexOptions.IgnoreCase | RegexOptions.Multiline | RegexOptions.IgnorePatternWhitespace);
                string[] parts = reg.Split(html);
                if (parts.Length >= 2)
                {
                    title = parts[2].Trim();
                }
                else
                {
                    title = string.Empty;
                }
            }
        }
        void MatchDescription()
        {
            if (html != null)
            {
                // Expects name before content, with optional quotes. For <meta name="description"
                // content="A site" />, the lazy middle group stops at the first run of quote,
                // space or slash chars that is followed by '>', giving "A site".
                Regex reg = new Regex(@"(<meta\s+name[=\s'""]+description[\s""']+\s+content[=\s""']+)([\s\S]+?)([\s'""/]+>)", RegexOptions.IgnoreCase | RegexOptions.Multiline | RegexOptions.IgnorePatternWhitespace);
                string[] parts = reg.Split(html);
                if (parts.Length >= 2)
                {
                    description = parts[2].Trim();
                }
                else
                {
                    // Unlike the title, a missing description becomes "......" rather than empty.
                    description = "......";
                }
            }
        }
        void MatchKeyWords()
        {
            if (html != null)
            {
                // Same pattern and fallback as the description, keyed on "keywords".
                Regex reg = new Regex(@"(<meta\s+name[=\s'""]+keywords[\s""']+\s+content[=\s""']+)([\s\S]+?)([\s""'/]+>)", RegexOptions.IgnoreCase | RegexOptions.Multiline | RegexOptions.IgnorePatternWhitespace);
                string[] parts = reg.Split(html);
                if (parts.Length >= 2)
                {
                    keyWords = parts[2].Trim();
                }
                else
                {
                    keyWords = "......";
                }
            }
        }
        /// <summary>
        /// A missing, unknown or ISO-8859-1 charset is decoded as GB2312.
        /// </summary>
        Encoding GetEncoding(string encodingString)
        {
            switch (encodingString)
            {
                case "ISO-8859-1":
                    {
                        return Encoding.GetEncoding("GB2312");
                    }
                case "none":
                    {
                        return Encoding.GetEncoding("GB2312");
                    }
                default:
                    {
                        try
                        {
                            // A null charset makes GetEncoding throw ArgumentNullException, which
                            // derives from ArgumentException and is therefore caught below.
                            return Encoding.GetEncoding(encodingString);
                        }
                        catch (ArgumentException)
                        {
                            return Encoding.GetEncoding("GB2312");
                        }
                    }
            }
        }
        /// <summary>
        /// Draws a COM object that supports IViewObject into a new bitmap of the rectangle's size;
        /// a null or non-COM object yields null.
        /// </summary>
        Bitmap TakeSnapshot(Object pUnknown, Rectangle bmpRect)
        {
            if (pUnknown == null)
            {
                return null;
            }

            if (!Marshal.IsComObject(pUnknown))
            {
                return null;
            }

            UnsafeNativeMethods.IViewObject pViewObject = null;
            IntPtr ppvObject = IntPtr.Zero;
            Bitmap returnBitmap = new Bitmap(bmpRect.Width, bmpRect.Height);
            Graphics g = Graphics.FromImage(returnBitmap);

            // GetIUnknownForObject adds a reference, released right after the QueryInterface for
            // IViewObject.
            IntPtr iUnknown = Marshal.GetIUnknownForObject(pUnknown);
            Marshal.QueryInterface(iUnknown, ref UnsafeNativeMethods.IID_IViewObject, out ppvObject);
            Marshal.Release(iUnknown);

            try
            {
                pViewObject = Marshal.GetTypedObjectForIUnknown(ppvObject, typeof(UnsafeNativeMethods.IViewObject)) as UnsafeNativeMethods.IViewObject;

                // DVASPECT_CONTENT with lindex -1 asks for the whole content, drawn into the
                // bitmap's device context within bmpRect.
                pViewObject.Draw(
                    (int)System.Runtime.InteropServices.ComTypes.DVASPECT.DVASPECT_CONTENT,
                    -1,
                    IntPtr.Zero,
                    null,
                    IntPtr.Zero,
                    g.GetHdc(),
                    new NativeMethods.COMRECT(bmpRect),
                    null,
                    IntPtr.Zero,
                    0);
                // Releases the reference that QueryInterface added.
                Marshal.Release(ppvObject);
            }
            catch (Exception ex)
            {
                // The message is written to the console and the exception is rethrown to the
                // caller.
                System.Console.WriteLine(ex.Message);
                throw ex;
            }
            g.Dispose();
            return returnBitmap;

        }
        #endregion
    }
}
