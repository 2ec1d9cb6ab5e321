/*
 * Builds HTML paging links whose URLs follow FileName + "p" + page + "." + Extension, for example
 * "listp3.html". Per-thread static fields hold the four link attributes and a reused
 * StringBuilder. Each public method calls Initialization first to clear what the previous call on
 * the same thread left. Each method returns the finished fragment as a string.
 */
using System;
using System.Text;

namespace DaldeZo.Function
{
    public static class ReWriteLink
    {
        /// <summary>
        /// ThreadStatic gives each thread its own copy, so requests on different threads do not mix
        /// links; with no initializer, the builder is created lazily in Initialization.
        /// </summary>
        [ThreadStatic]
        private static string lnkFirst;
        [ThreadStatic]
        private static string lnkLast;
        [ThreadStatic]
        private static string lnkNext;
        [ThreadStatic]
        private static string lnkPrev;

        [ThreadStatic]
        private static StringBuilder Pagination;

        /// <summary>
        /// An attribute left null yields a bare "&lt;a&gt;" with no href; with CurrentPage 1 and
        /// PageCount 5, first and previous have no link, next points to p2 and last to p5.
        /// </summary>
        public static string GetNextPrev(string FileName, string Extension, int PageCount, int CurrentPage, bool FirstLast)
        {
            Initialization();

            if (CurrentPage > 1)
            {
                lnkFirst = " href=\"" + FileName + "p1." + Extension + "\"";
                lnkPrev = " href=\"" + FileName + "p" + (CurrentPage - 1) + "." + Extension + "\"";
            }
            if (CurrentPage < PageCount)
            {
                lnkNext = " href=\"" + FileName + "p" + (CurrentPage + 1) + "." + Extension + "\"";
                lnkLast = " href=\"" + FileName + "p" + PageCount + "." + Extension + "\"";
            }

            // With FirstLast false, the null parts concatenate as empty, leaving only previous and
            // next.
            return (
                (FirstLast ? "<a" + lnkFirst + ">首页</a>&nbsp;|&nbsp;" : null) + 
                "<a" + lnkPrev + ">上一页</a>&nbsp;|&nbsp;<a" + lnkNext + ">下一页</a>" + 
                (FirstLast ? "&nbsp;|&nbsp;<a" + lnkLast + ">尾页</a>" : null)
                );
        }

        public static string GetNumericPages(string FileName, string Extension, int PageCount, int CurrentPage)
        {
            Initialization();

            if (PageCount <= 1)
                return null;

            // Shows the block of ten containing CurrentPage: page 13 gives 10..19, page 7 gives
            // 0..9 with 0 skipped. Pages above PageCount are dropped, and the current page is a
            // gray span without a link.
            for (int PageIndex = CurrentPage / 10 * 10; PageIndex < CurrentPage / 10 * 10 + 10; PageIndex++)
            {
                if (PageIndex == CurrentPage)
                    Pagination.Append("<span style=\"color: gray\">[" + PageIndex + "]</span>&nbsp;");
                else if (PageIndex >= 1 && PageIndex <= PageCount)
                    Pagination.Append("<a href=\"" + FileName + "p" + PageIndex + "." + Extension + "\">[" + PageIndex + "]</a>&nbsp;");
            }

            return Pagination.ToString();
        }

        public static string GetNumericPages(string FileName, string Extension, int PageCount, int CurrentPage, bool FirstLast)
        {
            Initialization();

            if (PageCount <= 1)
                return null;

            // "[1...]" appears only once the window starts at 10 or later.
            if (CurrentPage > 9)
                if (FirstLast)
                    Pagination.Append("<a href=\"" + FileName + "p1." + Extension + "\">[1...]</a>&nbsp;");

            for (int PageIndex = CurrentPage / 10 * 10; PageIndex < CurrentPage / 10 * 10 + 10; PageIndex++)
            {
                if (PageIndex == CurrentPage)
                    Pagination.Append("<span style=\"color: gray\">[" + PageIndex + "]</span>&nbsp;");
                else if (PageIndex >= 1 && PageIndex <= PageCount)
                    Pagination.Append("<a href=\"" + FileName + "p" + PageIndex + "." + Extension + "\">[" + PageIndex + "]</a>&nbsp;");
            }

            // With PageCount 25 the limit is 20: page 15 (window 10..19) gets a "[...25]" link,
            // while page 20 does not, since its window already holds 25.
            if (CurrentPage < PageCount - PageCount % 10)
                if (FirstLast)
                    Pagination.Append("<a href=\"" + FileName + "p" + PageCount + "." + Extension + "\">[..." + PageCount + "]</a>&nbsp;");

            return Pagination.ToString();
        }

        public static string GetNumericPages(string FileName, string Extension, int PageCount, int CurrentPage, bool FirstLast, bool ShowCount)
        {
            Initialization();

            if (PageCount <= 1)
                return null;

            if (CurrentPage > 9)
                if (FirstLast)
                    Pagination.Append("<a href=\"" + FileName + "p1." + Extension + "\">[1...]</a>&nbsp;");

            for (int PageIndex = CurrentPage / 10 * 10; PageIndex < CurrentPage / 10 * 10 + 10; PageIndex++)
            {
                if (PageIndex == CurrentPage)
                    Pagination.Append("<span style=\"color: gray\">[" + PageIndex + "]</span>&nbsp;");
                else if (PageIndex >= 1 && PageIndex <= PageCount)
                    Pagination.Append("<a href=\"" + FileName + "p" + PageIndex + "." + Extension + "\">[" + PageIndex + "]</a>&nbsp;");
            }

            if (CurrentPage < PageCount - PageCount % 10)
                if (FirstLast)
                    Pagination.Append("<a href=\"" + FileName + "p" + PageCount + "." + Extension + "\">[..." + PageCount + "]</a>&nbsp;");

            // Adds the total page count after the links.
            if (ShowCount)
                Pagination.Append("&nbsp;共" + PageCount + "页");

            return Pagination.ToString();
        }

        /// <summary>
        /// Resets the link attributes and empties the builder; callers already hold their result,
        /// because ToString returned a separate string.
        /// </summary>
        private static void Initialization()
        {
            lnkFirst = null;
            lnkPrev = null;
            lnkNext = null;
            lnkLast = null;
            if (Pagination == null)
                Pagination = new StringBuilder();
            else
                Pagination.Remove(0, Pagination.Length);
        }
    }
}
