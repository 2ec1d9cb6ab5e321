<%@ Page Language="C#" AutoEventWireup="true" Inherits="DaldeZo.Pages.Index" %>
<%@ Register TagPrefix="uc" TagName="NavigateList" Src="~/Controls/NavigateList.ascx" %>
<%@ Register TagPrefix="uc" TagName="ClassNavList" Src="~/Controls/ClassNavList.ascx" %>
<%@ Register TagPrefix="uc" TagName="BigNewsList" Src="~/Controls/BigNewsList.ascx" %>
<%@ Register TagPrefix="uc" TagName="ImageNewsList" Src="~/Controls/ImageNewsList.ascx" %>
<%@ Register TagPrefix="uc" TagName="LastNewsList" Src="~/Controls/newslist.ascx" %>
<%@ Register TagPrefix="uc" TagName="HitsList" Src="~/Controls/HitsList.ascx" %>
<%@ Register TagPrefix="uc" TagName="WeekHitsList" Src="~/Controls/WeekHitsList.ascx" %>
<%@ Register TagPrefix="uc" TagName="PollList" Src="~/Controls/Poll_List.ascx" %>
<%@ Register TagPrefix="uc" TagName="LogoList" Src="~/Controls/LogoList.ascx" %>
<%@ Register TagPrefix="uc" TagName="CopyRight" Src="~/Controls/CopyRight.ascx" %>
<%@ Register TagPrefix="uc" TagName="NewsSearch" Src="~/Controls/NewsSearch.ascx" %>
<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server"><title></title></head>
<body>
<uc:NavigateList ID="UC_NavigateList" runat="server" />
<%= HeadCode %>
<div class="bulletin"><%= GetBulletin(DaldeZo.Common.ConfigInfo.StyleSheetPath + "bullet.gif", "left", true) %></div>
<table width="100%">
<tr>
<td valign="top" width="200">
<%= LoginWindow %>
<div class="state">新闻：<%= State.NewsNum %> 图片新闻：<%= State.ImgNewsNum %> 待审新闻：<%= State.UncheckNewsNum %><br />
会员：<%= State.MemberNum %> 专题：<%= State.TopicNum %> 在线：<%= State.OnLine %></div>
<uc:NewsSearch ID="UC_NewsSearch" runat="server" />
<uc:ClassNavList ID="UC_ClassNavList" runat="server" />
<uc:PollList ID="UC_PollList" runat="server" />
</td>
<td valign="top">
<uc:BigNewsList ID="UC_BigNewsList" runat="server" />
<uc:ImageNewsList ID="UC_ImageNewsList" runat="server" />
<uc:LastNewsList ID="UC_LastNewsList" runat="server" />
</td>
<td valign="top" width="200">
<uc:HitsList ID="UC_HitsList" runat="server" />
<uc:WeekHitsList ID="UC_WeekHitsList" runat="server" />
</td>
</tr>
</table>
<uc:LogoList ID="UC_LogoList" runat="server" />
<%= FootCode %>
<uc:CopyRight ID="UC_CopyRight" runat="server" />
</body>
</html>
