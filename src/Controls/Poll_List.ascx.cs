/*
 * Renders every poll flagged for the index page, newest first. Each poll's VoteItems text is
 * replaced in memory by HTML inputs and the table is bound to VoteItemsList; when there are no
 * polls a message shows instead.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Data.OleDb;
using DaldeZo.Data;
using System.Text;


namespace DaldeZo.Controls
{
	public partial class PollList : System.Web.UI.UserControl
    {
        private void DataLoad()
		{
			//取得投票数据
			DataSet PollDataSet=new DataSet();
			OleDbHelper.FillDataset("Select Voteid,VoteTitle,VoteItems,Multiple From aPoll Where inIndex=true Order By Voteid Desc",PollDataSet,"Poll");

			//处理投票选项
			StringBuilder HtmlText=new StringBuilder();
			for(int i=0;i<PollDataSet.Tables["Poll"].Rows.Count;i++)
			{
				// A hidden Pollid carries the poll id with the answer.
				HtmlText.Append("<input name=\"Pollid\" type=\"hidden\" value=\"" + PollDataSet.Tables["Poll"].Rows[i]["Voteid"] + "\" />" + Environment.NewLine);
				// One input per line of VoteItems, valued by its zero-based line index; Multiple
				// picks checkboxes over radio buttons, all named item.
				string[] VoteItems=PollDataSet.Tables["Poll"].Rows[i]["VoteItems"].ToString().Split('\n');
				for(int j=0;j<VoteItems.Length;j++)
				{
					if ( Convert.ToBoolean(PollDataSet.Tables["Poll"].Rows[i]["Multiple"]) )
					{
						HtmlText.Append("<input type=\"checkbox\" name=\"item\" value=\"" + j + "\" />" + VoteItems[j] + "<br />" + Environment.NewLine);
					}
					else
					{
						HtmlText.Append("<input type=\"radio\" name=\"item\" value=\"" + j + "\" />" + VoteItems[j] + "<br />" + Environment.NewLine);
					}
				}
				// Only the DataSet row changes, not the database; the builder is then emptied for
				// the next poll.
				PollDataSet.Tables["Poll"].Rows[i]["VoteItems"]=HtmlText.ToString();
				HtmlText.Remove(0,HtmlText.Length);
			}

			//判断是否显示提示信息
			if(PollDataSet.Tables["Poll"].Rows.Count>0)
			{
				NoPollLit.Visible=false;
				//绑定投票
				VoteItemsList.DataSource=PollDataSet.Tables["Poll"].DefaultView;
				VoteItemsList.DataBind();
			}
			else
			{
				VoteItemsList.Visible=false;
				NoPollLit.Visible=true;
			}
			
			PollDataSet.Dispose();//释放资源
			
			//不保持桌面状态
			EnableViewState=false;
		}

        protected void Page_Load(object sender, EventArgs e)
		{
			DataLoad();
		}
	}
}
