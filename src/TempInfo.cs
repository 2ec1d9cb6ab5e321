/*
 * Caches per-class and per-topic template data in shared Common.ConfigInfo fields; TempInfoInit
 * loads them, and the static Dispose drops them so a later TempInfoInit can rebuild them.
 */
using System.Web;
using System.Data;

using DaldeZo.Data;

namespace DaldeZo
{
    public class TempInfo
    {
        private DataSet TempDataSet;

        /// <summary>
        /// 清除缓存
        /// </summary>
        public static void Dispose()
        {
            if (Common.ConfigInfo.ClassTempTable != null)
            {
                Common.ConfigInfo.ClassTempTable.Dispose();
                Common.ConfigInfo.ClassTempTable = null;
            }
            if (Common.ConfigInfo.TopicTempTable != null)
            {
                Common.ConfigInfo.TopicTempTable.Clear();
                Common.ConfigInfo.TopicTempTable = null;
            }
        }

        /// <summary>
        /// 从数据库提取数据加载缓存数据表
        /// </summary>
        public void TempInfoInit()
        {
            TempDataSet = new DataSet();
            // Each query fills its own named table in TempDataSet, and the lines below read the
            // tables by those names.
            OleDbHelper.FillDataset(@"Select Classid,ClassTemp,NewsTemp From aClass Order By Classid", TempDataSet, new string[]{"ClassTemp"});
            OleDbHelper.FillDataset(@"Select Topicid,TopicTemp From aTopic Order By Topicid", TempDataSet, new string[]{"TopicTemp"});
            Common.ConfigInfo.ClassTempTable = new DataTable();
            // Copy gives the cache a table detached from TempDataSet.
            Common.ConfigInfo.ClassTempTable =  TempDataSet.Tables["ClassTemp"].Copy();
            Common.ConfigInfo.TopicTempTable = new System.Collections.Hashtable();
            // Topic templates go into a Hashtable keyed by Topicid; Hashtable.Add throws
            // ArgumentException if a Topicid repeats.
            for (int i = 0; i < TempDataSet.Tables["TopicTemp"].Rows.Count; i++)
            {
                Common.ConfigInfo.TopicTempTable.Add(TempDataSet.Tables["TopicTemp"].Rows[i]["Topicid"],TempDataSet.Tables["TopicTemp"].Rows[i]["TopicTemp"]);
            }
        }
    }
}
