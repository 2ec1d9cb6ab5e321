/*
 * Builds paged OleDb queries over one table. A DataSource overload first counts the matching rows,
 * works out the page count, clamps the page number and sizes the last page. It then leaves a
 * nested Select Top query for that page in SelectCommand. DataBind fills PagedTable from that
 * query through DataAdapter, so DataSource must run before DataBind. The command, adapter and
 * table are created on first use and reused across calls, and Dispose releases each of them along
 * with the connection.
 */
using System;
using System.Data;
using System.Data.OleDb;

namespace DaldeZo.Function
{
	/// <summary>
	/// 分页数据集操作。
	/// </summary>
	public class PagedDataSet
	{
		/// <summary>
		/// 执行CommandText的SQL语句，并把结果传递给Connection的分页数据表。
		/// </summary>
		public OleDbCommand SelectCommand;

		/// <summary>
		/// 用SelectCommand来填充DataSet分页数据表。
		/// </summary>
		public OleDbDataAdapter DataAdapter;

		/// <summary>
		/// 输入待查询的SQL语句表达式。
		/// </summary>
		private string CommandText;

		/// <summary>
		/// 数据源连接。
		/// </summary>
		public OleDbConnection Connection;

		/// <summary>
		/// ADO.NET分页数据表。
		/// </summary>
		public DataTable PagedTable;

		/// <summary>
		/// 数据源总记录数。
		/// </summary>
		public int RowsCount;

		/// <summary>
		/// 数据源总页数。
		/// </summary>
		public int PageCount;

		/// <summary>
		/// 数据源设置或获取当前分页数据表的页码。
		/// </summary>
		public int CurrentPage;

		/// <summary>
		/// 分页数据集构造函数。
		/// </summary>
		/// <param name="command">OleDbCommand对象.</param>
		public PagedDataSet(OleDbCommand command)
		{
			// Only the connection is taken from the given command; queries run through a new
			// command built in Initialization.
			Connection = command.Connection;
		}

		/// <summary>
		/// 分页数据集构造函数。
		/// </summary>
		public PagedDataSet() 
		{
			Connection = new OleDbConnection(DataProvider.ConnectionString);
		}

		/// <summary>
		/// 动态绑定数据到PagedTable。
		/// </summary>
		public void DataBind() 
		{
			// Needs DataSource to have run first, since the adapter is created there. Fill opens
			// and closes the connection itself when it is closed.
			DataAdapter.Fill(PagedTable);
		}

		/// <summary>
		/// 排序类型枚举。
		/// </summary>
		public enum SortBy
		{ 
			/// <summary>
			/// 升序。
			/// </summary>
			Asc, 

			/// <summary>
			/// 降序。
			/// </summary>
			Desc
		}

		/// <summary>
		/// 数据选择、处理并返回查询数据源，返回查询当前页记录数。
		/// </summary>
		/// <param name="SelectTable">表名。</param>
		/// <param name="PrimaryKey">查询主键，输入带有表名的主键字符串。如：News.NewsID</param>
		/// <param name="SelectFields">数据源表格选择字段,多个采用逗号分隔。如：News.NewsID,News.NewsTitle</param>
		/// <param name="OrderField">排序字段,含有表名,多个采用逗号分隔。如：News.NewsID,News.NewsTitle</param>
		/// <param name="Sort">排序类型,升序或降序。</param>
		/// <param name="PageSize">每页显示记录数。</param>
		/// <param name="CurrPage">当前页码数。</param>
		/// <returns>返回数据集当前页码的记录数。</returns>
		public int DataSource(string SelectTable, string PrimaryKey, string SelectFields,string OrderField, SortBy Sort, int PageSize, int CurrPage)
		{
			this.CommandText = "Select Count("+PrimaryKey+") From "+ SelectTable;
			Initialization(CommandText);
			if (Connection.State != ConnectionState.Open) 
			{
				Connection.Open();
			}
			RowsCount = Convert.ToInt32(SelectCommand.ExecuteScalar());
			// Closed after the count even if the caller had opened it, so the later Fill opens it
			// again.
			Connection.Close();

			int RsCount = 0;
			if (RowsCount > 0) 
			{	
				int pageCount = RowsCount/PageSize;
				// Ceiling division: 23 rows at 10 per page give 2 remainder 3, so 3 pages. A
				// PageSize of zero makes the division throw.
				this.PageCount = RowsCount % PageSize == 0 ? pageCount : pageCount + 1;
				CurrPage = CurrPage < 1 ? 1 : CurrPage;
				// Clamps the page number into 1..PageCount: with 3 pages, 0 becomes 1 and 5
				// becomes 3.
				CurrPage = CurrPage > PageCount ? PageCount : CurrPage;
				CurrentPage = CurrPage;
				// Rows on this page: the remainder when this is a short last page, otherwise
				// PageSize. For 23 rows, page 3 holds 3.
				RsCount = CurrPage == PageCount && RowsCount % PageSize > 0 ? RowsCount % PageSize : PageSize;
				// The innermost query takes the first CurrentPage*PageSize keys in sort order. The
				// middle query keeps the last RsCount of those by sorting the other way, and the
				// outer query restores the requested order. For page 2 at 10 per page, the inner
				// query takes 20 keys and the middle keeps keys 11 to 20.
				this.CommandText = "Select "
					+SelectFields+" From "+ SelectTable
					+" Where "+PrimaryKey
					+" In (Select Top "+ RsCount + " "+PrimaryKey
					+" From "+ SelectTable
					+" Where "+PrimaryKey
					+" In (Select Top "+ (CurrentPage * PageSize) + " "+PrimaryKey+" From "+SelectTable
					+" Order By "+ OrderField+" "+((Sort == SortBy.Desc) ? "Desc" : "Asc")
					+") Order By "+OrderField+" "+((Sort == SortBy.Desc) ? "Asc" : "Desc")
					+") Order By "+OrderField+" "+((Sort == SortBy.Desc) ? "Desc" : "Asc");
			}
			else
			{
				// With no rows, RsCount stays 0, while PageCount and CurrentPage keep any values
				// from an earlier call.
				CommandText = "Select "+SelectFields+" From "+SelectTable;
			}
			SelectCommand.CommandText = CommandText;
			return RsCount;
		}

		/// <summary>
		/// 带有WHRER查询条件进行分页的数据选择、处理并返回查询数据源，返回查询当前页记录数。
		/// </summary>
		/// <param name="SelectTable">分页数据表名。</param>
		/// <param name="PrimaryKey">查询主键，输入带有表名的主键字符串。如：News.NewsID,其中News.NewsID是主键。</param>
		/// <param name="SelectFields">数据源表格选择字段,多个采用逗号分隔。如：News.NewsID,News.NewsTitle</param>
		/// <param name="SelectWhere">SQL查询条件表达式，不加where关键字。如：NewsClass=2</param>
		/// <param name="OrderField">排序字段,含有表名,多个采用逗号分隔。如：News.NewsID,News.NewsTitle</param>
		/// <param name="Sort">排序类型,升序或降序。</param>
		/// <param name="PageSize">每页显示记录数。</param>
		/// <param name="CurrPage">当前页码数。</param>
		/// <returns>返回数据集当前页码的记录数。</returns>
		public int DataSource(string SelectTable, string PrimaryKey, string SelectFields, string SelectWhere, string OrderField, SortBy Sort, int PageSize, int CurrPage)
		{
			// Only null omits the clause; any other value, even an empty one, gets the Where
			// prefix.
			SelectWhere = ((SelectWhere != null) ? " Where "+SelectWhere : null);
			CommandText = "Select Count("+PrimaryKey+") From "+ SelectTable+SelectWhere;
			Initialization(CommandText);
			if (Connection.State != ConnectionState.Open) 
			{
				Connection.Open();
			}
			RowsCount = Convert.ToInt32(SelectCommand.ExecuteScalar());
			Connection.Close();

			int RsCount = 0;
			if (RowsCount > 0) 
			{	
				int pageCount = RowsCount/PageSize;
				this.PageCount = RowsCount % PageSize == 0 ? pageCount : pageCount + 1;

				CurrPage = CurrPage < 1 ? 1 : CurrPage;
				CurrPage = CurrPage > PageCount ? PageCount : CurrPage;
				CurrentPage = CurrPage;
				RsCount = CurrPage == PageCount && RowsCount % PageSize > 0 ? RowsCount % PageSize : PageSize;

				// Same three-level nesting as the first overload.
				this.CommandText = "Select "
					+SelectFields+" From "+ SelectTable
					+" Where "+PrimaryKey
					+" In (Select Top "+ RsCount + " "+PrimaryKey
					+" From "+ SelectTable
					+" Where "+PrimaryKey
					+" In (Select Top "+ (CurrPage * PageSize) + " "+PrimaryKey+" From "+SelectTable
					+SelectWhere
					+" Order By "+ OrderField+" "+((Sort == SortBy.Desc) ? "Desc" : "Asc")
					+") Order By "+OrderField.Replace(","," Desc,")+" "+((Sort == SortBy.Desc) ? "Asc" : "Desc")
					+") Order By "+OrderField+" "+((Sort == SortBy.Desc) ? "Desc" : "Asc");
			}
			else
			{
				CommandText = "Select "+SelectFields+" From "+SelectTable+SelectWhere;
			}
			SelectCommand.CommandText = CommandText;
			return RsCount;
		}

		public void Dispose() 
		{
			if(Connection !=null) 
			{
				Connection.Dispose();
			}
			if (SelectCommand != null) 
			{
				SelectCommand.Dispose();
			}
			if (DataAdapter != null) 
			{
				DataAdapter.Dispose();
			}
			if (PagedTable != null) 
			{
				PagedTable.Dispose();
			}
		}

		private void Initialization(string cmdText) 
		{
			// The command and adapter are created on the first call and reused after that; every
			// call replaces the command text.
			if (SelectCommand == null) 
			{
				SelectCommand = new OleDbCommand();
				SelectCommand.Connection = Connection;
			}
			SelectCommand.CommandText = cmdText;
			if (DataAdapter == null) 
			{
				DataAdapter = new OleDbDataAdapter();
				DataAdapter.SelectCommand = SelectCommand;
			}
			if (PagedTable == null) 
			{
				PagedTable = new DataTable();
			}
			else 
			{
				// Clearing the columns as well as the rows lets the next Fill build the schema of
				// whichever query was set last.
				PagedTable.Clear();
				PagedTable.Columns.Clear();
			}
		}
	}
}
