// Stand-in for System.Data.OleDb.OleDbDataAdapter: fills tables through OleDbCommand.
using System.Data.Common;

namespace System.Data.OleDb
{
	public class OleDbDataAdapter : DbDataAdapter
	{
		public OleDbDataAdapter() { }

		/// <summary>
		/// Only this constructor is given, while OleDbDataAdapter also takes SQL text with a
		/// connection.
		/// </summary>
		public OleDbDataAdapter(OleDbCommand selectCommand)
		{
			SelectCommand = selectCommand;
		}

		public new OleDbCommand SelectCommand
		{
			get { return (OleDbCommand)base.SelectCommand; }
			set { base.SelectCommand = value; }
		}
	}
}
