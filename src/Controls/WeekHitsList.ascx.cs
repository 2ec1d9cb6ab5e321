/*
 * Shows up to ten passed articles from the last seven days ranked by hits, or a placeholder
 * literal when there are none.
 */
using System;
using System.Data.OleDb;
using DaldeZo.Data;

namespace DaldeZo.Controls
{
    /// <summary>
    /// 周点击排行，列出最近7日内的按照点击排行列表
    /// </summary>
    public class WeekHitsList : System.Web.UI.UserControl
    {
        protected System.Web.UI.WebControls.Repeater ArticleRpt;
        protected System.Web.UI.WebControls.Literal NoWeekHitsLit;

        private void DataLoad()
        {
            // Access Datediff('D') under 7 keeps articles added within the past seven days. Ties
            // in Hits go to the higher Articleid.
            ArticleRpt.DataSource = OleDbHelper.ExecuteReader("Select Top 10 Articleid,Title,AddTime,HighLight From Article Where Datediff('D',AddTime,Now())<7 And Passed=true Order By Hits Desc,Articleid Desc");
            ArticleRpt.DataBind();
            ((System.Data.IDataReader)ArticleRpt.DataSource).Close();
            // Exactly one of the repeater and the "no items" literal is visible.
            ArticleRpt.Visible = !(ArticleRpt.Items.Count == 0);
            NoWeekHitsLit.Visible = !ArticleRpt.Visible;
            this.EnableViewState = false;
        }

        protected static string GetNewsLink(int Pageid, string PageTitle, int Count, bool HighLight)
        {
            return TextConvert.GetNewsLink(Pageid, PageTitle, Count, HighLight);
        }

        protected void Page_Load(object sender, System.EventArgs e)
        {
            DataLoad();
        }
    }
}
