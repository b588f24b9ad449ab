/*
 * Builds a pager of links inside a span, each URL made by formatting NavigatorStringFormat with a
 * page number. Child links are added in descending order: Last, the link to the next page, a
 * window of at most ten numbered pages from high to low, the link to the previous page, and First.
 * Nothing is added while PageCount is 1 or less. PageIndex is clamped while the children are
 * built.
 */
using System;
using System.Web.UI;
using System.ComponentModel;
using System.Web.UI.WebControls;

namespace Lorbelio.WebControls
{
    public class Pager : CompositeControl
    {
        int pageCount;
        /// <summary>
        /// Default text is the bare page number.
        /// </summary>
        string linkTextStringFormat = "{0}";
        /// <summary>
        /// Must be set once there are two or more pages, since every link formats it; {0} receives
        /// the page number.
        /// </summary>
        string navigatorStringFormat;
        [Description("当前页索引")]
        public int PageIndex
        {
            get
            {
                return pageIndex;
            }
            set
            {
                pageIndex = value;
            }
        }

        [Description("导航到链接字符串")]
        public string NavigatorStringFormat
        {
            get
            {
                return navigatorStringFormat;
            }
            set
            {
                navigatorStringFormat = value;
            }
        }

        [Description("链接显示格式化字符串")]
        public string LinkTextStringFormat { get 
        {
            return linkTextStringFormat;
        } set
        {
            linkTextStringFormat = value;
        } }

        [Description("总页数")]
        public int PageCount
        {
            get
            {
                return pageCount;
            }
            set
            {
                pageCount = value;
            }
        }

        protected override void CreateChildControls()
        {
            Controls.Clear();
            if (pageCount > 1)
            {
                // A PageIndex of 0 means the last page; the next two lines clamp the value into
                // 1..pageCount.
                pageIndex = pageIndex == 0 ? pageCount : pageIndex;
                pageIndex = pageIndex > pageCount ? pageCount : pageIndex;
                pageIndex = pageIndex < 1 ? 1 : pageIndex;
                int start = 1;
                int end = pageCount;
                // Past page 4 the window ends five pages after the current one, else at page 10,
                // and it spans ten pages back from its end. For page 7 of 20, end is 12 and start
                // is 3; for page 3 of 20, the pages are 1..10; with only 6 pages, the pages are
                // 1..6.
                if (pageIndex > 4)
                {
                    end = ((pageIndex + 5) < pageCount) ? (pageIndex + 5) : pageCount;
                }
                else
                {
                    end = pageCount > 10 ? 10 : pageCount;
                }
                start = ((end - 9) > 0) ? (end - 9) : 1;

                HperLinkA last = new HperLinkA();
                last.Text = "Last";
                last.NavigateUrl = string.Format(navigatorStringFormat, pageCount);
                Controls.Add(last);

                // Added only when the current page is not the last; it points to pageIndex + 1.
                if (pageIndex < pageCount)
                {
                    HyperLink pageDown = new HyperLink();
                    pageDown.Text = "PageUp";
                    pageDown.NavigateUrl = string.Format(navigatorStringFormat, pageIndex + 1);
                    Controls.Add(pageDown);
                }

                for (int i = end; i >= start; i--)
                {
                    HperLinkA pageLink = new HperLinkA();
                    pageLink.Text = string.Format(linkTextStringFormat, i);
                    // The current page's link is highlighted with inline colors.
                    if (pageIndex == i)
                    {
                        pageLink.Style.Add("color", "#FFFFFF");
                        pageLink.Style.Add("background-color", "#0099FF");
                    }
                    pageLink.NavigateUrl = string.Format(navigatorStringFormat, i);
                    Controls.Add(pageLink);
                }

                // Added only when the current page is past the first; it points to pageIndex - 1.
                if (pageIndex > 1)
                {
                    HperLinkA pageUp = new HperLinkA();
                    pageUp.Text = "PageDown";
                    pageUp.NavigateUrl = string.Format(navigatorStringFormat, pageIndex - 1);
                    Controls.Add(pageUp);
                }
                HperLinkA first = new HperLinkA();
                first.Text = "First";
                first.NavigateUrl = string.Format(navigatorStringFormat, 1);
                Controls.Add(first);
            }
            // Set so that the framework does not call CreateChildControls again for this request.
            ChildControlsCreated = true;
        }

        string nextPage;
        public string NextPage { get { return nextPage; } set { nextPage = value; } }
        string firstPage;
        string pageUp;
        string pageDown;
        int pageIndex;
        protected override HtmlTextWriterTag TagKey
        {
            get
            {
                return HtmlTextWriterTag.Span;
            }
        }
    }
    /// <summary>
    /// HyperLink that writes href with encoding turned off (fEncode false), so the URL reaches the
    /// markup as formatted.
    /// </summary>
    public class HperLinkA : HyperLink
    {
        protected override void AddAttributesToRender(HtmlTextWriter writer)
        {
            // Marks the link disabled when it is enabled itself but a parent container is
            // disabled.
            if (Enabled && !IsEnabled)
            {
                writer.AddAttribute(HtmlTextWriterAttribute.Disabled, "disabled");
            }
            string navigateUrl = NavigateUrl;
            if (navigateUrl.Length > 0)
            {
                // href is written only when the link is effectively enabled and has a URL.
                if (IsEnabled)
                {
                    writer.AddAttribute("href", navigateUrl, false);
                }
            }
            string target = Target;
            if (target.Length > 0)
            {
                writer.AddAttribute(HtmlTextWriterAttribute.Target, target);
            }
            base.AddAttributesToRender(writer);
        }
    }
}
