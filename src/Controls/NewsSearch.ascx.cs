/*
 * Concatenates the OptionTree value of every row of the shared InfinityTree table, in row order,
 * into the single string SelectOptions. An empty table gives an empty string.
 */
namespace DaldeZo.Controls
{
    using static DaldeZo.Function.NavigateTree;
    using System;
    using System.Text;
    using System.Web;
    using System.Web.UI;
    using System.Web.UI.WebControls;
    using System.Web.UI.WebControls.WebParts;

    public class NewsSearch : UserControl
    {
        protected string SelectOptions;

        protected void Page_Load(object sender, EventArgs e)
        {
            StringBuilder builder = new StringBuilder();
            for (int i = 0; i < InfinityTree.Rows.Count; i++)
            {
                builder.Append(InfinityTree.Rows[i]["OptionTree"]);
            }
            this.SelectOptions = builder.ToString();
        }
    }
}
