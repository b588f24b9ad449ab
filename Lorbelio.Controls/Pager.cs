/*
 * Builds a pager inside a span from a First link, a window of at most ten numbered page links and
 * a Last link. Each link URL is made by putting the page number into NavigatorStringFormat.
 * CreateChildControls clamps PageIndex into the page range and writes the clamped value back, so
 * PageIndex reads the clamped value afterwards. It then picks the window around that page and
 * highlights it.
 */
using System;
using System.Web.UI.WebControls;
using System.Web.UI;
using System.ComponentModel;

namespace Lorbelio.Controls
{
    public class Pager : CompositeControl
    {
        int pageCount;
        /// <summary>
        /// 当前页索引
        /// </summary>
        [Description("当前页索引")]
        public int PageIndex
        {
            get { return pageIndex; }
            set { pageIndex = value; }
        }
        /// <summary>
        /// 导航超链接地址
        /// </summary>
        public string NavigatorStringFormat
        {
            get { return navigatorStringFormat; }
            set { navigatorStringFormat = value; }
        }

        string linkTextStringFormat = "{0}";
        /// <summary>
        /// 链接字符格式化
        /// </summary>
       [Description("链接显示格式化字符串")]
        public string LinkTextStringFormat
        {
            get { return linkTextStringFormat; }
            set { linkTextStringFormat = value; }
        }

        /// <summary>
        /// 总页数
        /// </summary>
        [Description("总页数")]
        public int PageCount
        {
            get { return pageCount; }
            set { pageCount = value; }
        }


        string navigatorStringFormat;

        int pageIndex;

        protected override HtmlTextWriterTag TagKey
        {
            get
            {
                return HtmlTextWriterTag.Span;
            }
        }


        protected override void CreateChildControls()
        {
            this.Controls.Clear();

            // The upper clamp runs first, so when PageCount is zero or negative the lower clamp
            // still leaves pageIndex at 1.
            this.pageIndex = pageIndex > pageCount ? pageCount : pageIndex;

            this.pageIndex = pageIndex < 1 ? 1 : pageIndex;

            int minPages = 1;

            int maxPages = pageCount;

            // Past page 4 the window ends five pages after the current one, capped at the last
            // page; otherwise it covers pages 1 to 10. Example: page 12 of 30 gives 17, and page
            // 28 of 30 gives 30.
            if (this.pageIndex > 4)
            {
                maxPages = this.pageIndex + 5 < pageCount ? this.pageIndex + 5 : pageCount;
            }
            else
            {
                maxPages = pageCount > 10 ? 10 : pageCount;
            }

            // The start is nine below the end but never under 1, so page 12 of 30 shows 8 to 17
            // and page 3 of 6 shows 1 to 6.
            minPages = maxPages - 9 > 0 ? maxPages - 9 : 1;

            //第一页
            HyperLink first = new HyperLink();

            first.Text = "第一页";

            // NavigatorStringFormat needs a {0} slot for the page number, and string.Format throws
            // if it is null.
            first.NavigateUrl = string.Format(navigatorStringFormat, 1);

            this.Controls.Add(first);

            //显示区域页数
            for (int i = minPages; i <= maxPages; i++)
            {
                HyperLink pageLink = new HyperLink();

                pageLink.Text = string.Format(linkTextStringFormat, i);

                // The current page stays a link and is marked only by inline colours.
                if (pageIndex == i)
                {
                    pageLink.Style.Add("color", "#FFFFFF");
                    pageLink.Style.Add("background-color", "#0099FF");
                }

                pageLink.NavigateUrl = string.Format(navigatorStringFormat, i);

                this.Controls.Add(pageLink);

            }
            //末页
            HyperLink last = new HyperLink();

            last.Text = "末页";

            // With PageCount 0 the loop adds no numbered links, but First and Last are still
            // added, and Last is formatted with 0.
            last.NavigateUrl = string.Format(navigatorStringFormat, pageCount);

            this.Controls.Add(last);

            this.ChildControlsCreated = true;

        }
    }
}
