// Stand-in for the third-party SiteUtils.CollectionPager server control (not available here):
// it pages a list (DataSourcePaged) and renders links to the other pages (?page=K, the rest of the query string kept).
using System;
using System.Collections;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace SiteUtils
{
    /// <summary>
    /// Pages DataSource by the query-string page number, clamped to 1..PageCount, and writes one
    /// link per page; Render draws nothing unless DataSourcePaged was read earlier in the request.
    /// </summary>
    public class CollectionPager : WebControl
    {
        public int PageSize { get; set; } = 10;
        public string QueryStringKey { get; set; } = "page";
        public IEnumerable DataSource;
        private PagedDataSource _paged;

        public int CurrentPage
        {
            get
            {
                int page;
                return int.TryParse(HttpContext.Current.Request.QueryString[QueryStringKey], out page) && page > 0 ? page : 1;
            }
        }

        public PagedDataSource DataSourcePaged
        {
            get
            {
                _paged = new PagedDataSource();
                _paged.DataSource = DataSource;
                _paged.AllowPaging = true;
                _paged.PageSize = PageSize;
                _paged.CurrentPageIndex = Math.Min(CurrentPage, Math.Max(_paged.PageCount, 1)) - 1;
                return _paged;
            }
        }

        protected override void Render(HtmlTextWriter writer)
        {
            if (_paged == null || _paged.PageCount <= 1) return;
            var query = HttpUtility.ParseQueryString(HttpContext.Current.Request.QueryString.ToString());
            writer.Write("<div class=\"pager\">");
            for (int page = 1; page <= _paged.PageCount; page++)
            {
                query[QueryStringKey] = page.ToString();
                if (page == _paged.CurrentPageIndex + 1)
                    writer.Write("<span class=\"current\">" + page + "</span> ");
                else
                    writer.Write("<a href=\"?" + HttpUtility.HtmlAttributeEncode(query.ToString()) + "\">" + page + "</a> ");
            }
            writer.Write("</div>");
        }
    }
}
