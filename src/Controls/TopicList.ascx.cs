/*
 * Shows the ten newest topics, highest Topicid first, in a repeater, or a fallback literal when
 * there are none.
 */
namespace DaldeZo.Controls
{
    using DaldeZo.Data;
    using DaldeZo.Function;
    using System;
    using System.Web;
    using System.Web.UI;
    using System.Web.UI.WebControls;
    using System.Web.UI.WebControls.WebParts;

    public class TopicList : UserControl
    {
        protected Literal NoTopicLit;
        protected Repeater TopicRpt;

        private void DataLoad()
        {
            // The repeater reads the data reader during DataBind, so the reader can be closed
            // right after binding.
            this.TopicRpt.DataSource = OleDbHelper.ExecuteReader("Select Top 10 Topicid,Topic From aTopic Order By Topicid Desc");
            this.TopicRpt.DataBind();
            ((System.Data.IDataReader)this.TopicRpt.DataSource).Close();
            // Items.Count after binding tells whether any rows came back; exactly one of the two
            // controls is shown.
            this.TopicRpt.Visible = this.TopicRpt.Items.Count != 0;
            this.NoTopicLit.Visible = !this.TopicRpt.Visible;
            base.EnableViewState = false;
        }

        protected static string GetTopicLink(int Pageid, string PageTitle, int Count)
        {
            return TextConvert.GetTopicLink(Pageid, PageTitle, Count);
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            this.DataLoad();
        }
    }
}
