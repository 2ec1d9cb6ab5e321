using System;
using System.Collections;
using System.Data;

namespace DaldeZo
{
    public static class Common
    {
        #region 缓存

        /// <summary>
        /// 资源信息缓存结构
        /// </summary>
        public struct ResInfo
        {
            /// <summary>
            /// All counters are int and start at zero in a new struct. Assigning the struct copies
            /// the numbers, so updating a copy leaves the cached original unchanged.
            /// </summary>
            public int BulletinNum;   //公告数量
            public int BulletinEnd;   //公告停留时间
            public int ClassNum;      //栏目数量
            public int ImgClassNum;   //图片栏目数量
            public int KeyNum;        //关键字数量
            public int LinkNum;       //审核过的友情链接数量
            public int PassLinkNum;   //未审核友情链接数量
            public int PollNum;       //投票器数量
            public int PollIndexNum;  //投票选项数量
            public int NewsNum;       //审核过的新闻数量
            public int ImgNewsNum;    //审核过的图片新闻数量
            public int UncheckNewsNum; //未审核过的新闻数量
            public int TopicNum;      //专题数量
            public int GroupNum;      //会员组数量
            public int MessageNum;    //短消息数量
            public int MemberNum;     //会员数量
            public int AdminNum;      //管理员数量
            public int VipNum;        //编辑数量
            public int MemberLockNum; //锁定会员数量
            public int PopMenuNum;    //弹出菜单数量
            public int RemarkNum;     //新闻评论数量
            public int AccessNum;     //访问人数
            public int OnLine;        //在线人数
        }

        #endregion

        #region 全局属性

        /// <summary>
        /// Static field of a value type, so it always holds a struct; until assigned, every string,
        /// DataTable and Hashtable in it is null and every switch is false. Callers need a null
        /// check before using the reference members.
        /// </summary>
        public static WebSiteConfigInfo ConfigInfo;

        /// <summary>
        /// 网站基本配置信息
        /// </summary>
        public struct WebSiteConfigInfo
        {            
            public DayOfWeek DateInfo;  //星期信息
            public string StyleSheet;
            public string StyleSheetPath;
            public string SiteName;     //网站名称
            public string Url;          //网站地址
            public string Logo;         //LOGO文件
            public string Banner;       //广告BANNER文件
            public string KeyWords;     //网站META关键字
            public string MasterName;   //站长
            public string MasterEmail;  //站长Email
            public string IndexTemp;    //首页模板文件
            public string ClassTemp;    //栏目模板文件
            public string NewsTemp;     //新闻页模板文件
            public string TopicTemp;    //专题页模板文件

            /// <summary>
            /// The bool switches below default to false, so an unset config leaves every feature
            /// off.
            /// </summary>
            public bool Open;           //是否开启网站
            public bool Rewriter;      //是否URL重写
            public string UrlRewriteExt;//URL重写文件扩展名
            public bool CreateHtml;     //是否生成静态文件
            public bool Transition;     //是否开启首页平滑过渡
            public bool Refresh;        //是否自动刷新页面
            public bool MemberReg;      //是否开启会员注册
            public bool MemberLogin;    //是否开启会员登录
            public bool Statistic;      //是否开启统计功能
            public bool BackupData;     //是否开启自动备份数据库功能
            public bool AddNews;        //是否开启前台新闻录入功能
            public bool Passed;         //前台录入新闻是否需要审核
            public bool CnCode;         //是否开启简繁体转换功能
            public bool ShowRunInfo;    //是否显示页面运行信息

            /// <summary>
            /// These counts are bytes, so each is limited to 0 through 255; a larger configured
            /// value cannot be stored without an explicit cast, which wraps it.
            /// </summary>
            public byte TopImgNum;      //首页头条图片数量
            public byte TopNewsNum;     //首页头条滚动新闻数量         
            public byte ImgNum;         //首页图片新闻数量
            public byte ListNum;        //首页最新新闻数量
            public byte NewsNum;        //相关新闻数量
            /// <summary>
            /// Copying this struct copies only the references to the table and hashtable, so
            /// changes made through a copy are seen by every holder.
            /// </summary>
            public DataTable ClassTempTable;  //文章模型配置信息表
            public Hashtable TopicTempTable;  //专题模型配置信息表
        }

        #endregion
    }
}
