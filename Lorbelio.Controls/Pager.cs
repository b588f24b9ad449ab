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

            this.pageIndex = pageIndex > pageCount ? pageCount : pageIndex;

            this.pageIndex = pageIndex < 1 ? 1 : pageIndex;

            int minPages = 1;

            int maxPages = pageCount;

            if (this.pageIndex > 4)
            {
                maxPages = this.pageIndex + 5 < pageCount ? this.pageIndex + 5 : pageCount;
            }
            else
            {
                maxPages = pageCount > 10 ? 10 : pageCount;
            }

            minPages = maxPages - 9 > 0 ? maxPages - 9 : 1;

            //第一页
            HyperLink hyperlink = new HyperLink();

            hyperlink.Text = "第一页";

            hyperlink.NavigateUrl = string.Format(navigatorStringFormat, 1);

            this.Controls.Add(hyperlink);

            //显示区域页数
            for (int i = minPages; i <= maxPages; i++)
            {
                HyperLink hyperlink1 = new HyperLink();

                hyperlink1.Text = string.Format(linkTextStringFormat, i);

                if (pageIndex == i)
                {
                    hyperlink1.Style.Add("color", "#FFFFFF");
                    hyperlink1.Style.Add("background-color", "#0099FF");
                }

                hyperlink1.NavigateUrl = string.Format(navigatorStringFormat, i);

                this.Controls.Add(hyperlink1);

            }
            //末页
            HyperLink hyperlink2 = new HyperLink();

            hyperlink2.Text = "末页";

            hyperlink2.NavigateUrl = string.Format(navigatorStringFormat, pageCount);

            this.Controls.Add(hyperlink2);

            this.ChildControlsCreated = true;

        }
    }
}
