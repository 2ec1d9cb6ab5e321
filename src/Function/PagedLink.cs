/*
 * Builds HTML pager markup as strings. It produces either previous/next links with optional
 * first/last links, or numeric links in blocks of ten with optional jump links and a page total.
 * Every public method starts with Initialization, which clears the link fields and empties the
 * reused StringBuilder, then fills them and returns the text. The overloads that take Parameter
 * put it before page= in each query string, joined by &.
 */
using System;
using System.Text;

namespace DaldeZo.Function
{
	/// <summary>
	/// 创建分页列表
	/// </summary>
	public static class PagedLink
	{
		/// <summary>
		/// [ThreadStatic] gives each thread its own copy of these fields. Each link field holds an
		/// href attribute, or stays null so its anchor renders without a link.
		/// </summary>
		[ThreadStatic]
		private static string lnkFirst  = null;
		[ThreadStatic]
		private static string lnkLast   = null; 
		[ThreadStatic]
		private static string lnkNext   = null;
		[ThreadStatic]
		private static string lnkPrev   = null;
		/// <summary>
		/// The = null initializer runs only once, so the builder is created by Initialization on
		/// each new thread.
		/// </summary>
		[ThreadStatic]
		private static StringBuilder Pagination = null;
		/// <summary>
		/// 不带参数的分页超联接
		/// </summary>
		/// <param name="FileName"></param>
		/// <param name="PageCount"></param>
		/// <param name="CurrentPage"></param>
		/// <param name="FirstLast"></param>
		/// <returns></returns>
		public static string GetNextPrev(string FileName,int PageCount,int CurrentPage,bool FirstLast) 
		{
			// Resets the links to null so that a disabled link cannot keep an href from an earlier
			// call on this thread.
			Initialization();
						
			// On page 1, first and previous get no href. With PageCount 5 and CurrentPage 1 the
			// result has plain <a>首页</a> and <a>上一页</a>, next links to page=2 and last to page=5.
			if (CurrentPage > 1) 
			{
				lnkFirst = " href=\"" + FileName + "?page=1\"";
				lnkPrev = " href=\"" + FileName + "?page="+(CurrentPage-1) + "\"";
			}
			if (CurrentPage < PageCount) 
			{
				lnkNext = " href=\"" + FileName + "?page="+(CurrentPage+1) + "\"";
				lnkLast = " href=\"" + FileName + "?page="+PageCount + "\"";
			}
			// When FirstLast is false, the null operands join as empty text, leaving only previous
			// and next.
			return (FirstLast?"<a"+lnkFirst+">首页</a>&nbsp;|&nbsp;":null) + "<a"+lnkPrev+">上一页</a>" + 
				"&nbsp;|&nbsp;<a"+lnkNext+">下一页</a>"+ (FirstLast?"&nbsp;|&nbsp;<a"+lnkLast+">尾页</a>":null);
		}

		/// <summary>
		/// 带参数的分页超联接
		/// </summary>
		/// <param name="FileName"></param>
		/// <param name="Parameter"></param>
		/// <param name="PageCount"></param>
		/// <param name="CurrentPage"></param>
		/// <param name="FirstLast"></param>
		/// <returns></returns>
		public static string GetNextPrev(string FileName,string Parameter,int PageCount,int CurrentPage,bool FirstLast) 
		{
			Initialization();
			// Adds the separator, so Parameter Classid=3 yields list.aspx?Classid=3&page=2. A null
			// Parameter keeps the plain ?page= form.
			Parameter = Parameter != null ? Parameter + "&" : null;

			if (CurrentPage > 1) 
			{
				lnkFirst = " href=\"" + FileName + "?" + Parameter + "page=1\"";
				lnkPrev = " href=\"" + FileName + "?" + Parameter + "page="+(CurrentPage-1) + "\"";
			}
			if (CurrentPage < PageCount) 
			{
				lnkNext = " href=\"" + FileName + "?" + Parameter + "page="+(CurrentPage+1) + "\"";
				lnkLast = " href=\"" + FileName + "?" + Parameter + "page="+PageCount + "\"";
			}
			return (FirstLast?"<a"+lnkFirst+">首页</a>&nbsp;|&nbsp;":null) + "<a"+lnkPrev+">上一页</a>" + 
				"&nbsp;|&nbsp;<a"+lnkNext+">下一页</a>"+ (FirstLast?"&nbsp;|&nbsp;<a"+lnkLast+">尾页</a>":null);
		}

		/// <summary>
		/// 数字分页
		/// </summary>
		/// <param name="FileName"></param>
		/// <param name="PageCount"></param>
		/// <param name="CurrentPage"></param>
		/// <returns></returns>
		public static string GetNumericPages(string FileName,int PageCount,int CurrentPage) 
		{
			Initialization();
			// One page or fewer gives null rather than an empty string.
			if (PageCount <= 1)
				return null;
			// Walks the block of ten that holds CurrentPage: 13 walks 10 to 19, and 5 walks 0 to
			// 9. The range test skips 0 and pages past PageCount, so the first block shows only 1
			// to 9.
			for (int i = (CurrentPage/10)*10;i < (CurrentPage/10)*10+10;i++) 
			{
				if (i == CurrentPage) 
				{
					// The current page is gray text, not a link, and it is written even when it
					// lies outside 1..PageCount.
					Pagination.Append("<span style=\"color: gray\">["+i+"]</span>&nbsp;");
				}
				else if (i >= 1 && i <= PageCount) 
				{
					Pagination.Append("<a href=\"" + FileName + "?page="+i+"\">["+i+"]</a>&nbsp;");
				}
			}
			// ToString returns a new string, so a later call that clears the builder does not
			// change this result.
			return Pagination.ToString();
		}

		/// <summary>
		/// 数字分页
		/// </summary>
		/// <param name="FileName"></param>
		/// <param name="PageCount"></param>
		/// <param name="CurrentPage"></param>
		/// <param name="FirstLast"></param>
		/// <returns></returns>
		public static string GetNumericPages(string FileName,int PageCount,int CurrentPage,bool FirstLast) 
		{
			Initialization();
			if (PageCount <= 1)
				return null;
			// The [1...] jump appears once CurrentPage leaves the first block, that is from page
			// 10 on.
			if (CurrentPage > 9) 
			{
				if (FirstLast) 
				{
					Pagination.Append("<a href=\"" + FileName + "?page="+1 + "\">[1...]</a>&nbsp;");
				}
			}
			for (int i = (CurrentPage/10)*10;i < (CurrentPage/10)*10+10;i++) 
			{
				if (i == CurrentPage) 
				{
					Pagination.Append("<span style=\"color: gray\">["+i+"]</span>&nbsp;");
				}
				else if (i >= 1 && i <= PageCount) 
				{
					Pagination.Append("<a href=\"" + FileName + "?page="+i+"\">["+i+"]</a>&nbsp;");
				}
			}
			// The [...N] jump shows while CurrentPage is below PageCount rounded down to a
			// multiple of ten. With PageCount 25 it shows up to page 19; with PageCount 30 it
			// shows up to page 29.
			if (CurrentPage < (PageCount-(PageCount%10))) 
			{
				if (FirstLast) 
				{
					Pagination.Append("<a href=\"" + FileName + "?page="+PageCount + "\">[..."+PageCount+"]</a>&nbsp;");
				}
			}
			return Pagination.ToString();
		}

		/// <summary>
		/// 数字分页
		/// </summary>
		/// <param name="FileName"></param>
		/// <param name="Parameter"></param>
		/// <param name="PageCount"></param>
		/// <param name="CurrentPage"></param>
		/// <returns></returns>
		public static string GetNumericPages(string FileName,string Parameter,int PageCount,int CurrentPage) 
		{
			Initialization();
			if (PageCount <= 1)
				return null;
			// Unlike the next/previous overloads, the separator is added only after the one-page
			// check.
			Parameter = Parameter != null ? Parameter + "&" : null;
			for (int i = (CurrentPage/10)*10;i < (CurrentPage/10)*10+10;i++) 
			{
				if (i == CurrentPage) 
				{
					Pagination.Append("<span style=\"color: gray\">["+i+"]</span>&nbsp;");
				}
				else if (i >= 1 && i <= PageCount) 
				{
					Pagination.Append("<a href=\"" + FileName + "?"+Parameter+"page="+i+"\">["+i+"]</a>&nbsp;");
				}
			}
			return Pagination.ToString();
		}

		/// <summary>
		/// 数字分页
		/// </summary>
		/// <param name="FileName"></param>
		/// <param name="PageCount"></param>
		/// <param name="CurrentPage"></param>
		/// <param name="FirstLast"></param>
		/// <param name="ShowCount"></param>
		/// <returns></returns>
		public static string GetNumericPages(string FileName,int PageCount,int CurrentPage,bool FirstLast,bool ShowCount) 
		{
			Initialization();
			if (PageCount <= 1)
				return null;
			if (CurrentPage > 9) 
			{
				if (FirstLast) 
				{
					Pagination.Append("<a href=\"" + FileName + "?page="+1 + "\">[1...]</a>&nbsp;");
				}
			}
			for (int i = (CurrentPage/10)*10;i < (CurrentPage/10)*10+10;i++) 
			{
				if (i == CurrentPage) 
				{
					Pagination.Append("<span style=\"color: gray\">["+i+"]</span>&nbsp;");
				}
				else if (i >= 1 && i <= PageCount) 
				{
					Pagination.Append("<a href=\"" + FileName + "?page="+i+"\">["+i+"]</a>&nbsp;");
				}
			}
			if (CurrentPage < (PageCount-(PageCount%10))) 
			{
				if (FirstLast) 
				{
					Pagination.Append("<a href=\"" + FileName + "?page="+PageCount + "\">[..."+PageCount+"]</a>&nbsp;");
				}
			}
			// Appends the total page count after all links.
			if (ShowCount) 
			{
				Pagination.Append("&nbsp;共"+PageCount+"页");
			}
			return Pagination.ToString();
		}

		/// <summary>
		/// 数字分页
		/// </summary>
		/// <param name="FileName"></param>
		/// <param name="Parameter"></param>
		/// <param name="PageCount"></param>
		/// <param name="CurrentPage"></param>
		/// <param name="FirstLast"></param>
		/// <returns></returns>
		public static string GetNumericPages(string FileName,string Parameter,int PageCount,int CurrentPage,bool FirstLast) 
		{
			Initialization();
			if (PageCount <= 1)
				return null;
			Parameter = Parameter != null ? Parameter + "&" : null;
			if (CurrentPage > 9) 
			{
				if (FirstLast) 
				{
					Pagination.Append("<a href=\"" + FileName + "?" + Parameter + "page="+1 + "\">[1...]</a>&nbsp;");
				}
			}
			for (int i = (CurrentPage/10)*10;i < (CurrentPage/10)*10+10;i++) 
			{
				if (i == CurrentPage) 
				{
					Pagination.Append("<span style=\"color: gray\">["+i+"]</span>&nbsp;");
				}
				else if (i >= 1 && i <= PageCount) 
				{
					Pagination.Append("<a href=\"" + FileName + "?"+Parameter+"page="+i+"\">["+i+"]</a>&nbsp;");
				}
			}
			if (CurrentPage < (PageCount-(PageCount%10))) 
			{
				if (FirstLast) 
				{
					Pagination.Append("<a href=\"" + FileName + "?" + Parameter + "page="+PageCount + "\">[..."+PageCount+"]</a>&nbsp;");
				}
			}
			return Pagination.ToString();
		}

		/// <summary>
		/// 数字分页
		/// </summary>
		/// <param name="FileName"></param>
		/// <param name="Parameter"></param>
		/// <param name="PageCount"></param>
		/// <param name="CurrentPage"></param>
		/// <param name="FirstLast"></param>
		/// <param name="ShowCount"></param>
		/// <returns></returns>
		public static string GetNumericPages(string FileName,string Parameter,int PageCount,int CurrentPage,bool FirstLast,bool ShowCount) 
		{
			Initialization();
			if (PageCount <= 1)
				return null;
			Parameter = Parameter != null ? Parameter + "&" : null;
			if (CurrentPage > 9) 
			{
				if (FirstLast) 
				{
					Pagination.Append("<a href=\"" + FileName + "?" + Parameter + "page="+1 + "\">[1...]</a>&nbsp;");
				}
			}
			for (int i = (CurrentPage/10)*10;i < (CurrentPage/10)*10+10;i++) 
			{
				if (i == CurrentPage) 
				{
					Pagination.Append("<span style=\"color: gray\">["+i+"]</span>&nbsp;");
				}
				else if (i >= 1 && i <= PageCount) 
				{
					Pagination.Append("<a href=\"" + FileName + "?"+Parameter+"page="+i+"\">["+i+"]</a>&nbsp;");
				}
			}
			if (CurrentPage < (PageCount-(PageCount%10))) 
			{
				if (FirstLast) 
				{
					Pagination.Append("<a href=\"" + FileName + "?" + Parameter + "page="+PageCount + "\">[..."+PageCount+"]</a>&nbsp;");
				}
			}
			if (ShowCount) 
			{
				Pagination.Append("&nbsp;共"+PageCount+"页");
			}
			return Pagination.ToString();
		}

		/// <summary>
		/// 执行初始化
		/// </summary>
		private static void Initialization() 
		{
			// Clearing the links matters for the next/previous overloads, which set only the links
			// that apply.
			lnkFirst  = null;
			lnkPrev   = null;
			lnkNext   = null;
			lnkLast   = null;
			// The builder is created on the first call on each thread, then emptied in place with
			// Remove.
			if (Pagination == null)
				Pagination = new StringBuilder();
			else
				Pagination.Remove(0,Pagination.Length);
		}
	}
}
