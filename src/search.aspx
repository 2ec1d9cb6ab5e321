<%@ Page Language="C#" AutoEventWireup="true" Inherits="DaldeZo.Pages.Search" %>
<%@ Register TagPrefix="uc" TagName="NavigateList" Src="~/Controls/NavigateList.ascx" %>
<%@ Register TagPrefix="uc" TagName="NewsSearch" Src="~/Controls/NewsSearch.ascx" %>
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
<uc:NewsSearch ID="UC_NewsSearch" runat="server" />
<div class="search"><%= ArticleSearch %></div>
<asp:DataList ID="NewsList" runat="server">
<ItemTemplate><%# HighLight((int)Eval("Articleid"), (string)Eval("Title"), 40, (DateTime)Eval("AddTime")) %> <span class="time"><%# ((DateTime)Eval("AddTime")).ToShortDateString() %></span> µã»÷£º<%# Eval("Hits") %><br /><%# HighLight((string)Eval("Summary")) %></ItemTemplate>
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
