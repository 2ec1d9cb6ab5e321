/*
 * Binds the ClassRpt repeater to NavigateTree.SimplifyTree on every load, postbacks included, with
 * view state off; GetClassLink lets the repeater markup build each link through
 * TextConvert.GetClassLink.
 */
namespace DaldeZo.Controls {
	using System;
	using System.Data.OleDb;
	using System.Web;
	using System.Web.UI;
	using System.Web.UI.WebControls;

	using DaldeZo.Function;

	public class MapTree : UserControl {
		protected System.Web.UI.WebControls.Repeater ClassRpt;

		private void DataLoad() {	

			ClassRpt.DataSource = NavigateTree.SimplifyTree;

			ClassRpt.DataBind();

			EnableViewState = false;
		}

		protected static string GetClassLink(int Pageid,string PageTitle,bool target) {

			return TextConvert.GetClassLink(Pageid,PageTitle,target);
		}

		protected void Page_Load(object sender, System.EventArgs e) {

			DataLoad();
		}
	}
}
