/*
 * Binds a two-level list of active categories, Depth 0 parents with their Depth 1 children, to a
 * repeater. The list is built from aClass once, then served from the application cache under the
 * key ClassNavigation.
 */
namespace DaldeZo.Controls
{
    using DaldeZo.Data;
    using DaldeZo.Function;
    using System;
    using System.Data;
    using System.Data.OleDb;
    using System.Web;
    using System.Web.UI;
    using System.Web.UI.WebControls;
    using System.Web.UI.WebControls.WebParts;

    public class ClassNavList : UserControl
    {
        protected Repeater ParentClassRpt;

        private void DataLoad()
        {
            // Once cached, the DataSet is reused for every request; nothing here refreshes it when
            // aClass changes.
            if (base.Cache["ClassNavigation"] != null)
            {
                // Bound as a whole DataSet, the repeater uses its first table, ParentClass, which
                // holds the same rows the uncached path binds through DefaultView.
                this.ParentClassRpt.DataSource = (DataSet) base.Cache["ClassNavigation"];
                this.ParentClassRpt.DataBind();
            }
            else
            {
                DataSet ds = new DataSet();
                IDbCommand com;
                (com = OleDbHelper.CreateCommand("Select Classid,ClassName From aClass Where Depth=0 And OnClass=True Order By Orderid")).Connection.Open();
                OleDbHelper.FillDataset((OleDbCommand) com, ds, new string[] { "ParentClass" });
                com.CommandText = "Select Classid,ClassName,Parentid From aClass where Depth=1 And OnClass=True Order By Orderid";
                OleDbHelper.FillDataset((OleDbCommand) com, ds, new string[] { "ChildClass" });
                DataColumn parentColumn = ds.Tables["ParentClass"].Columns["Classid"];
                DataColumn childColumn = ds.Tables["ChildClass"].Columns["Parentid"];
                // Links each parent Classid to child rows by Parentid, so each parent row can
                // reach its children by this relation name. A child whose Parentid matches no
                // parent makes Add throw, because the relation also creates a constraint.
                ds.Relations.Add("Relation_ChildClass", parentColumn, childColumn);
                // A copy is cached, so disposing ds below does not touch the cached tables.
                base.Cache["ClassNavigation"] = ds.Copy();
                this.ParentClassRpt.DataSource = ds.Tables["ParentClass"].DefaultView;
                this.ParentClassRpt.DataBind();
                ds.Dispose();
                com.Connection.Close();
                com.Dispose();
            }
            base.EnableViewState = false;
        }

        protected static string GetClassLink(int Pageid, string PageTitle, bool target)
        {
            return TextConvert.GetClassLink(Pageid, PageTitle, target);
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            this.DataLoad();
        }
    }
}
