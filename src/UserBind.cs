/*
 * Reads paging parameters from the current request's query string and reports run-time figures.
 * Callers set totalRecord and optionally PageSize. pageNum derives the page count from those two,
 * and PageIndex clamps the requested page against that count.
 */
namespace DaldeZo {
    using System;
    using System.Collections;
    using System.Text;
    using System.Web;

    /// <summary>
    /// 分页与运行信息
    /// </summary>
    public sealed class UserBind {
        private int _pageNum;
        private int _PageSize;
        private int _totalRecord;
        private HttpRequest Request;
        private HttpResponse Response;

        public UserBind() {
            // Captures the current request and response, so an instance can only be created while
            // HttpContext.Current exists.
            Response = HttpContext.Current.Response;
            Request = HttpContext.Current.Request;
        }

        #region RunStatus() 程序运行信息
        public string RunStatus() {
            // Returns an empty string when ShowRunInfo is off. Otherwise the cache keys are joined
            // with a line-break entity pair for the tooltip. Elapsed time since Config.dtStartTime
            // is shown in milliseconds to four places, and heap size in KB with group separators.
            if (Common.ConfigInfo.ShowRunInfo) {
                IDictionaryEnumerator CacheEnum = HttpContext.Current.Cache.GetEnumerator();
                // Reset followed by MoveNext positions the enumerator on the first entry; the loop
                // then reads a key and advances, Cache.Count times.
                CacheEnum.Reset();
                CacheEnum.MoveNext();
                string CacheKeys = "";
                for (int i = 0; i < HttpContext.Current.Cache.Count; i++) {
                    CacheKeys = CacheKeys + CacheEnum.Key;
                    if (i < HttpContext.Current.Cache.Count - 1) {
                        CacheKeys += "&#10;&#13;";
                    }
                    CacheEnum.MoveNext();
                }
                StringBuilder Status = new StringBuilder();
                TimeSpan RunTime = DateTime.Now - Config.dtStartTime;
                decimal RunMilliseconds = (decimal)RunTime.TotalMilliseconds;
                Status.AppendFormat("程序执行时间：{0}毫秒 &nbsp; ", RunMilliseconds.ToString("0.0000"));
                long MemoryKB = GC.GetTotalMemory(false) / 1024L;
                Status.AppendFormat("内存使用量：{0}KB &nbsp; ", MemoryKB.ToString("#,#"));
                Status.AppendFormat("共使用 <span title=\"{1}\">{0}</span> 个系统缓存对象", HttpContext.Current.Cache.Count, CacheKeys);
                return Status.ToString();
            }
            return "";
        }
        #endregion

        public int PageIndex {
            get {
                // Missing, empty, invalid or below-1 values give page 1. A page past the last sets
                // status 404 and returns pageNum. With 25 records at 10 per page, page=5 returns
                // 3; with no records, any page of 1 or more returns 0 with a 404.
                if (Request.QueryString["page"] == null || Request.QueryString["page"] == "") {
                    return 1;
                }
                if (!DaldeZo.Strings.StringHandler.CheckIsNumberAndValiable(Request.QueryString["page"]) || int.Parse(Request.QueryString["page"]) < 1) {
                    return 1;
                }
                if (int.Parse(Request.QueryString["page"]) > pageNum) {
                    HttpContext.Current.Response.StatusCode = 404;
                    return pageNum;
                }
                return int.Parse(Request.QueryString["page"]);
            }
        }

        public int pageNum {
            get {
                // Recomputed as ceiling division on every read, so a value given to the setter is
                // overwritten. At 10 per page, 25 records give 3, 20 give 2 and 0 give 0.
                if (totalRecord % PageSize == 0) {
                    _pageNum = totalRecord / PageSize;
                } else {
                    _pageNum = totalRecord / PageSize + 1;
                }
                return _pageNum;
            }
            set {
                _pageNum = value;
            }
        }

        public int PageSize {
            get {
                // A positive numeric pagesize in the query overrides any value set in code. Query
                // keys are case-insensitive, so pagesize and pageSize read the same entry.
                // Otherwise the set value stands, or 10 if none was set.
                if (DaldeZo.Strings.StringHandler.CheckIsNumberAndValiable(Request.QueryString["pagesize"]) && int.Parse(Request.QueryString["pageSize"]) > 0) {
                    _PageSize = int.Parse(Request.QueryString["pageSize"]);
                } else if (_PageSize == 0) {
                    _PageSize = 10;
                }
                return _PageSize;
            }
            set {
                _PageSize = value;
            }
        }

        public int totalRecord {
            get {
                // The caller must set this before reading pageNum or PageIndex; it defaults to 0.
                return _totalRecord;
            }
            set {
                _totalRecord = value;
            }
        }
    }
}
