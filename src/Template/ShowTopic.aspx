<%@ Page Language="C#" AutoEventWireup="true" Inherits="DaldeZo.Pages.ShowTopic" %>
<%@ Register TagPrefix="uc" TagName="NavigateList" Src="~/Controls/NavigateList.ascx" %>
<%@ Register TagPrefix="uc" TagName="NewsSearch" Src="~/Controls/NewsSearch.ascx" %>
<%@ Register TagPrefix="uc" TagName="TopicList" Src="~/Controls/TopicList.ascx" %>
<%@ Register TagPrefix="uc" TagName="ImageNewsList" Src="~/Controls/ImageNewsList.ascx" %>
<%@ Register TagPrefix="uc" TagName="HitsList" Src="~/Controls/HitsList.ascx" %>
<%@ Register TagPrefix="uc" TagName="WeekHitsList" Src="~/Controls/WeekHitsList.ascx" %>
<%@ Register TagPrefix="uc" TagName="CopyRight" Src="~/Controls/CopyRight.ascx" %>
<html>
<head id="Head1" runat="server"><title></title></head>
<body>
<uc:NavigateList ID="UC_NavigateList" runat="server" />
<%= HeadCode %>
<table width="100%">
<tr>
<td valign="top" width="200">
<uc:NewsSearch ID="UC_NewsSearch" runat="server" />
<uc:TopicList ID="UC_TopicList" runat="server" />
</td>
<td valign="top">
<strong><%= TopicName %></strong><br />
<asp:PlaceHolder ID="TopicPicPH" runat="server"><img alt="<%= TopicName %>" src="<%= TopicPic %>" /><br /></asp:PlaceHolder>
<%= TopicSummary %>
<asp:Repeater ID="TopicRpt" runat="server">
<HeaderTemplate><ul></HeaderTemplate>
<ItemTemplate><li><%# GetNewsLink((int)Eval("Articleid"), (string)Eval("Title"), 40, (DateTime)Eval("AddTime"), (bool)Eval("HighLight")) %> <span class="time"><%# ((DateTime)Eval("AddTime")).ToShortDateString() %></span></li></ItemTemplate>
<FooterTemplate></ul></FooterTemplate>
</asp:Repeater>
<asp:Literal ID="NoTopicLit" runat="server" Text="本专题暂无新闻" />
<div class="pages"><%= NextPrev %> <%= Pagination %></div>
<uc:ImageNewsList ID="UC_ImageNewsList" runat="server" />
</td>
<td valign="top" width="200">
<uc:HitsList ID="UC_HitsList" runat="server" />
<uc:WeekHitsList ID="UC_WeekHitsList" runat="server" />
</td>
</tr>
</table>
<%= FootCode %>
<uc:CopyRight ID="UC_CopyRight" runat="server" />
</body>
</html>
