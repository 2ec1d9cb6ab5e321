<%@ Page Language="C#" AutoEventWireup="true" Inherits="DaldeZo.Pages.Topic" %>
<%@ Register TagPrefix="uc" TagName="NavigateList" Src="~/Controls/NavigateList.ascx" %>
<%@ Register TagPrefix="uc" TagName="HitsList" Src="~/Controls/HitsList.ascx" %>
<%@ Register TagPrefix="uc" TagName="WeekHitsList" Src="~/Controls/WeekHitsList.ascx" %>
<%@ Register TagPrefix="uc" TagName="CopyRight" Src="~/Controls/CopyRight.ascx" %>
<html>
<head runat="server"><title></title></head>
<body>
<uc:NavigateList ID="UC_NavigateList" runat="server" />
<table width="100%">
<tr>
<td valign="top">
<asp:DataList ID="TopicList" runat="server">
<ItemTemplate><div class="topic"><strong><%# GetTopicLink((int)Eval("Topicid"), (string)Eval("Topic")) %></strong> <span class="time"><%# ((DateTime)Eval("AddTime")).ToShortDateString() %></span>
<asp:Repeater ID="ArticleRpt" runat="server" DataSource='<%# ((System.Data.DataRowView)Container.DataItem).CreateChildView("Relation_Article") %>'>
<HeaderTemplate><ul></HeaderTemplate>
<ItemTemplate><li><%# GetNewsLink((int)Eval("Articleid"), (string)Eval("Title"), 40, (DateTime)Eval("AddTime"), (bool)Eval("HighLight")) %></li></ItemTemplate>
<FooterTemplate></ul></FooterTemplate>
</asp:Repeater></div></ItemTemplate>
</asp:DataList>
<div class="pages"><%= NextPrev %> <%= Pagination %></div>
</td>
<td valign="top" width="200">
<uc:HitsList ID="UC_HitsList" runat="server" />
<uc:WeekHitsList ID="UC_WeekHitsList" runat="server" />
</td>
</tr>
</table>
<uc:CopyRight ID="UC_CopyRight" runat="server" />
</body>
</html>
