/*
 * Builds HTML fragments for the public pages: anchors to category lists, news items and topics,
 * age badges for recent news, and keyword highlighting. Every link goes through a private URL
 * builder that is prefixed by ApplicationInfo.ApplicationPath. That builder switches between a
 * rewritten short path and the plain .aspx query form according to Common.ConfigInfo.Rewriter.
 * InputText and OutputText are mirror conversions between editor placeholder images and the script
 * calls that play media.
 */
namespace DaldeZo {
    using System;
    using System.Text.RegularExpressions;

    /// <summary>
    /// 链接与文本转换
    /// </summary>
    public static class TextConvert {
        /// <summary>
        /// The leading space lets it be concatenated straight after "&lt;a".
        /// </summary>
        public const string HighLightClass = " class=\"highlight\"";

        #region 地址生成
        /// <summary>
        /// With rewriting on, the path is a letter, the id and the configured extension, so id 5
        /// with extension html gives c5.html; otherwise it is newslist.aspx?Classid=5. NewsUrl and
        /// TopicUrl follow the same shape with n and t.
        /// </summary>
        private static string ClassUrl(int Pageid) {
            if (Common.ConfigInfo.Rewriter) {
                return "c" + Pageid + "." + Common.ConfigInfo.UrlRewriteExt;
            }
            return "newslist.aspx?Classid=" + Pageid;
        }

        private static string NewsUrl(int Pageid) {
            if (Common.ConfigInfo.Rewriter) {
                return "n" + Pageid + "." + Common.ConfigInfo.UrlRewriteExt;
            }
            return "shownews.aspx?Newsid=" + Pageid;
        }

        private static string TopicUrl(int Pageid) {
            if (Common.ConfigInfo.Rewriter) {
                return "t" + Pageid + "." + Common.ConfigInfo.UrlRewriteExt;
            }
            return "showtopic.aspx?Topicid=" + Pageid;
        }
        #endregion

        public static string GetClassImgLink(int Pageid, string PageTitle, string TitleImg, bool target) {
            // A false target concatenates null, which adds nothing. TitleImg is inserted as raw
            // markup between the tags.
            return "<a href=\"" + ApplicationInfo.ApplicationPath + ClassUrl(Pageid) + "\"" + (target ? " target=\"_blank\"" : null) + " title=\"" + PageTitle + "\">" + TitleImg + "</a>";
        }

        public static string GetClassImgLink(int Pageid, string PageTitle, string TitleImg, int Height, int Width, bool target) {
            // Only an exactly empty TitleImg falls back to the no_picture image.
            string ImgSrc = TitleImg != string.Empty ? TitleImg : ApplicationInfo.ApplicationPath + "Images/no_picture.gif";
            return "<a href=\"" + ApplicationInfo.ApplicationPath + ClassUrl(Pageid) + "\"" + (target ? " target=\"_blank\"" : null) + " title=\"" + PageTitle + "\"><img alt=\"" + PageTitle + "\" height=\"" + Height + "\" src=\"" + ImgSrc + "\" width=\"" + Width + "\" /></a>";
        }

        public static string GetClassLink(int Pageid, string PageTitle, bool target) {
            // Uses the title as both the tooltip and the link text.
            return GetClassLink(Pageid, PageTitle, PageTitle, target);
        }

        public static string GetClassLink(int Pageid, string PageTitle, string ImageTitle, bool target) {
            return "<a href=\"" + ApplicationInfo.ApplicationPath + ClassUrl(Pageid) + "\"" + (target ? " target=\"_blank\"" : null) + " title=\"" + PageTitle + "\">" + ImageTitle + "</a>";
        }

        public static string GetNewImage(DateTime Time) {
            // Picks a badge for anything under one day old: under 6 hours gives new1, 6 to 11
            // hours gives new2, and otherwise new3. For example, 7 hours ago gives new2. A day or
            // more returns null, which adds nothing when concatenated. A future time gives a
            // negative span and so new1.
            TimeSpan Span = DateTime.Now - Time;
            if (Span.Days < 1) {
                if (Span.Hours < 6) {
                    return "<img alt=\"\" src=\"" + Common.ConfigInfo.StyleSheetPath + "new1.gif\" />";
                }
                if (Span.Hours < 12) {
                    return "<img alt=\"\" src=\"" + Common.ConfigInfo.StyleSheetPath + "new2.gif\" />";
                }
                return "<img alt=\"\" src=\"" + Common.ConfigInfo.StyleSheetPath + "new3.gif\" />";
            }
            return null;
        }

        public static string GetNewsImgLink(int Pageid, string PageTitle, string TitleImg) {
            // Passing 0 for both sizes selects the DrawImage onload form.
            return GetNewsImgLink(Pageid, PageTitle, TitleImg, 0, 0);
        }

        public static string GetNewsImgLink(int Pageid, string PageTitle, string TitleImg, int Height, int Width) {
            string ImgSrc = TitleImg != string.Empty ? TitleImg : ApplicationInfo.ApplicationPath + "Images/no_picture.gif";
            string ImgSize;
            // ImgSize starts with a quote that closes src and leaves its own last value open for
            // the caller's closing quote. Any non-zero size writes both attributes, so height 0
            // and width 120 give height="0" width="120".
            if (Height != 0 || Width != 0) {
                ImgSize = "\" height=\"" + Height + "\" width=\"" + Width;
            } else {
                ImgSize = "\" onload=\"javascript:DrawImage(this)";
            }
            return "<a href=\"" + ApplicationInfo.ApplicationPath + NewsUrl(Pageid) + "\" target=\"_blank\" title=\"" + PageTitle + "\"><img alt=\"" + PageTitle + "\" src=\"" + ImgSrc + ImgSize + "\" /></a>";
        }

        public static string GetNewsLink(int Pageid, string PageTitle, int Count, bool HighLight) {
            // The title attribute keeps the whole PageTitle, while the visible text comes from
            // OutString with Count.
            return "<a" + (HighLight ? HighLightClass : null) + " href=\"" + ApplicationInfo.ApplicationPath + NewsUrl(Pageid) + "\" target=\"_blank\" title=\"" + PageTitle + "\">" + Function.TextFormat.OutString(PageTitle, Count, true) + "</a>";
        }

        public static string GetNewsLink(int Pageid, string PageTitle, int Count, DateTime Time, bool HighLight) {
            // Same output as the overload above, followed by the age badge from GetNewImage.
            return "<a" + (HighLight ? HighLightClass : null) + " href=\"" + ApplicationInfo.ApplicationPath + NewsUrl(Pageid) + "\" target=\"_blank\" title=\"" + PageTitle + "\">" + Function.TextFormat.OutString(PageTitle, Count, true) + "</a>" + GetNewImage(Time);
        }

        public static string GetTopicLink(int Pageid, string PageTitle, int Count) {
            return "<a href=\"" + ApplicationInfo.ApplicationPath + TopicUrl(Pageid) + "\" target=\"_blank\" title=\"" + PageTitle + "\">" + Function.TextFormat.OutString(PageTitle, Count, true) + "</a>";
        }

        public static string GetTopicLink(int Pageid, string PageTitle) {
            // Unlike the Count overload, this shows the title in full and in bold, with no
            // OutString step.
            return "<a href=\"" + ApplicationInfo.ApplicationPath + TopicUrl(Pageid) + "\" target=\"_blank\" title=\"" + PageTitle + "\"><strong>" + PageTitle + "</strong></a>";
        }

        #region InputText(string input) 媒体图片转换为播放脚本
        public static string InputText(string input) {
            // Each rule turns an editor placeholder image, whose alt carries a tag such as
            // [Flash=url], into a script call. Video types pass the URL, width and height; audio
            // types pass only the URL. For example, <IMG height=300 alt="[Flash=a.swf]" src=x.gif
            // width=400> becomes Flash('a.swf',400,300). The patterns expect the attributes in
            // exactly this order.
            input = Regex.Replace(input, "<IMG height=(\\d*) alt=(\"?)\\[Flash=(\\S*)\\](\"?) src=(\\S*) width=(\\d*)>", "<script language=\"JavaScript\" type=\"text/javascript\">Flash('$3',$6,$1)</script>", RegexOptions.IgnoreCase);
            input = Regex.Replace(input, "<IMG height=(\\d*) alt=(\"?)\\[WMV=(\\S*)\\](\"?) src=(\\S*) width=(\\d*)>", "<script language=\"JavaScript\" type=\"text/javascript\">Wmv('$3',$6,$1)</script>", RegexOptions.IgnoreCase);
            input = Regex.Replace(input, "<IMG (\\S*)( ?)alt=(\"?)\\[WMA=(\\S*)\\](\"?) src=(\\S*)( ?)(\\S*)>", "<script language=\"JavaScript\" type=\"text/javascript\">Wma('$4')</script>", RegexOptions.IgnoreCase);
            input = Regex.Replace(input, "<IMG height=(\\d*) alt=(\"?)\\[RM=(\\S*)\\](\"?) src=(\\S*) width=(\\d*)>", "<script language=\"JavaScript\" type=\"text/javascript\">Rm('$3',$6,$1)</script>", RegexOptions.IgnoreCase);
            input = Regex.Replace(input, "<IMG (\\S*)( ?)alt=(\"?)\\[RA=(\\S*)\\](\"?) src=(\\S*)( ?)(\\S*)>", "<script language=\"JavaScript\" type=\"text/javascript\">Ra('$4')</script>", RegexOptions.IgnoreCase);
            return input;
        }
        #endregion

        #region KeyWordHighLight(string instr, string[] sArray) 关键字高亮
        public static string KeyWordHighLight(string instr, string[] sArray) {
            // Works in two passes: keywords first become numbered markers like <&0>, and then the
            // markers become spans. This way a later keyword cannot match text inside a span
            // inserted for an earlier one. Earlier keywords win overlaps: with new then news on
            // "news", only new is highlighted and s is left outside. An empty keyword makes
            // String.Replace throw ArgumentException.
            for (int i = 0; i < sArray.Length; i++) {
                instr = instr.Replace(sArray[i], "<&" + i + ">");
            }
            for (int i = 0; i < sArray.Length; i++) {
                instr = instr.Replace("<&" + i + ">", "<span class=\"highlight\">" + sArray[i] + "</span>");
            }
            return instr;
        }
        #endregion

        #region OutputText(string input, string AppPath) 播放脚本转换为媒体图片
        public static string OutputText(string input, string AppPath) {
            // Reverses InputText, turning each script call back into an IMG under AppPath/images
            // with the tag in alt. For example, Flash('a.swf',400,300) becomes height=300
            // alt="[Flash=a.swf]" width=400. The quoted src still fits the src pattern of
            // InputText when AppPath has no spaces.
            input = Regex.Replace(input, "<script language=\"JavaScript\" type=\"text/javascript\">Flash\\('(\\S*)',(\\d*),(\\d*)\\)</script>", "<IMG height=$3 alt=\"[Flash=$1]\" src=\"" + AppPath + "/images/Flash.GIF\" width=$2>", RegexOptions.IgnoreCase);
            input = Regex.Replace(input, "<script language=\"JavaScript\" type=\"text/javascript\">Wmv\\('(\\S*)',(\\d*),(\\d*)\\)</script>", "<IMG height=$3 alt=\"[WMV=$1]\" src=\"" + AppPath + "/images/MediaVideo.GIF\" width=$2>", RegexOptions.IgnoreCase);
            input = Regex.Replace(input, "<script language=\"JavaScript\" type=\"text/javascript\">Wma\\('(\\S*)'\\)</script>", "<IMG alt=\"[WMA=$1]\" src=\"" + AppPath + "/images/MediaAudio.GIF\">", RegexOptions.IgnoreCase);
            input = Regex.Replace(input, "<script language=\"JavaScript\" type=\"text/javascript\">Rm\\('(\\S*)',(\\d*),(\\d*)\\)</script>", "<IMG height=$3 alt=\"[RM=$1]\" src=\"" + AppPath + "/images/RealMedia.GIF\" width=$2>", RegexOptions.IgnoreCase);
            input = Regex.Replace(input, "<script language=\"JavaScript\" type=\"text/javascript\">Ra\\('(\\S*)'\\)</script>", "<IMG alt=\"[RA=$1]\" src=\"" + AppPath + "/images/RealAudio.GIF\">", RegexOptions.IgnoreCase);
            return input;
        }
        #endregion
    }
}
