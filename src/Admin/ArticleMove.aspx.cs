/*
 * Moves all articles of one class into another with a single update. Page_Load checks the
 * "Article" permission and, on a first request, DataLoad fills both drop-downs from
 * NavigateTree.InfinityTree. MoveBtn_Click then runs the update, writes a Logs row and redirects
 * to admin_article.aspx.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using DaldeZo.Function;
using DaldeZo.Data;

namespace DaldeZo.Admin
{
	/// <summary>
	/// ArticleMove 的摘要说明。
	/// </summary>
	public partial class ArticleMove : System.Web.UI.Page
	{
        #region 方法
        private void DataLoad()
        {
            for (int i = 0; i < NavigateTree.InfinityTree.Rows.Count; i++)
            {
                OldClassDrop.Items.Add(NavigateTree.InfinityTree.Rows[i]["StrTree"].ToString());
                // Classes whose CanAdd is false get the value 0, the same as the prompt item, so
                // MoveBtn_Click refuses them as either source or target.
                OldClassDrop.Items[i].Value = Convert.ToBoolean(NavigateTree.InfinityTree.Rows[i]["CanAdd"]) ? NavigateTree.InfinityTree.Rows[i]["Classid"].ToString() : "0";
                NewClassDrop.Items.Add(NavigateTree.InfinityTree.Rows[i]["StrTree"].ToString());
                NewClassDrop.Items[i].Value = Convert.ToBoolean(NavigateTree.InfinityTree.Rows[i]["CanAdd"]) ? NavigateTree.InfinityTree.Rows[i]["Classid"].ToString() : "0";
            }
            // The prompts are inserted after the loop so that Items[i] inside the loop still
            // points at the item just added.
            OldClassDrop.Items.Insert(0, "从分类");
            OldClassDrop.Items[0].Value = "0";
            NewClassDrop.Items.Insert(0, "转移到");
            NewClassDrop.Items[0].Value = "0";
            
            Header.Title = ApplicationInfo.ApplicationName + " - 新闻转移";

            HeaderTextInfo.Initialization();
            HeaderTextInfo.GetAdminHeader(this, null);
            // The first click relabels the button to the waiting text. A further click while it
            // shows that text disables the button, which keeps the move from being submitted
            // again.
            MoveBtn.OnClientClick = "if (this.value == '请稍候……') this.disabled = true; else this.value = '请稍候……';";

            MoveBtn.EnableViewState = false;
            
        }
        #endregion

        #region 事件响应
        protected void MoveBtn_Click(object sender, System.EventArgs e)
        {
            // Both drop-downs must hold a non-zero value. Choosing the same class for both still
            // runs the update.
            if (Convert.ToInt32(NewClassDrop.SelectedValue) != 0 && Convert.ToInt32(OldClassDrop.SelectedValue) != 0)
            {
                
                //正式开始转移
                OleDbHelper.ExecuteNonQuery("Update Article Set Classid=" + Convert.ToInt32(NewClassDrop.SelectedValue) + " Where Classid=" + Convert.ToInt32(OldClassDrop.SelectedValue));
                
                
                //记录操作历史
                OleDbHelper.ExecuteNonQuery("Insert Into Logs (MemberName,LogContent) Values('" + TextFormat.InString(Request.Cookies["MemberName"].Value) + "','转移新闻')");
                
                
            }
            // Redirects in every case, including when nothing was moved.
            Response.Redirect("admin_article.aspx"); 
        }

        #endregion

        protected void Page_Load(object sender, System.EventArgs e)
        {
            if (AdminCheck.Check(this, "Article"))
            {
                if (!this.IsPostBack)
                {
                    DataLoad();
                }
            }
            else
            {
                Response.Redirect(AdminCheck.RedirectPage); //如果没有管理权限，则转至登录页面
            }
        }
	}
}
