<%@ Page Language="C#" AutoEventWireup="true" Inherits="DaldeZo.Pages.NewsList" %>
<%@ Register TagPrefix="uc" TagName="NavigateList" Src="~/Controls/NavigateList.ascx" %>
<%@ Register TagPrefix="uc" TagName="CopyRight" Src="~/Controls/CopyRight.ascx" %>
<html>
<head runat="server"><title></title></head>
<body>
<uc:NavigateList ID="UC_NavigateList" runat="server" />
<%= HeadCode %>
<div class="navigate">当前位置：<%= NavigateMenu %></div>
<table width="100%">
<tr>
<td valign="top" width="200">
<asp:PlaceHolder ID="ClassPicPH" runat="server"><img alt="<%= ClassName %>" src="<%= ClassPic %>" /><br /></asp:PlaceHolder>
<%= ClassSummary %>
<div class="classnav"><%= ClassNavigate %></div>
</td>
<td valign="top">
<strong><%= ClassName %></strong>
<asp:Repeater ID="ArticleList" runat="server">
<HeaderTemplate><ul></HeaderTemplate>
<ItemTemplate><li><%# Eval("TitleImg").ToString() != "" ? GetNewsImgLink((int)Eval("Articleid"), (string)Eval("Title"), Eval("TitleImg").ToString(), 90, 120) + "<br />" : "" %><%# GetNewsLink((int)Eval("Articleid"), (string)Eval("Title"), 40, (DateTime)Eval("AddTime"), (bool)Eval("HighLight")) %> <span class="time"><%# ((DateTime)Eval("AddTime")).ToShortDateString() %></span> 点击：<%# Eval("Hits") %><br /><%# Eval("Summary") %></li></ItemTemplate>
<FooterTemplate></ul></FooterTemplate>
</asp:Repeater>
<div class="pages"><%= NextPrev %> <%= Pagination %></div>
</td>
</tr>
</table>
<%= FootCode %>
<uc:CopyRight ID="UC_CopyRight" runat="server" />
</body>
</html>
