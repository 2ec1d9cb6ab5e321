<%@ Page Language="C#" AutoEventWireup="true" Inherits="DaldeZo.Admin.Group" %>
<html>
<head runat="server"><title></title></head>
<body>
<form id="TableForm" runat="server">
<asp:DataGrid ID="GroupGrid" runat="server" OnItemCommand="GroupGrid_ItemCommand" OnItemDataBound="GroupGrid_ItemDataBound">
<Columns>
<asp:BoundColumn DataField="Groupid" HeaderText="编号" />
<asp:TemplateColumn HeaderText="会员组"><ItemTemplate><a href="admin_groupedit.aspx?id=<%# Eval("Groupid") %>"><%# Eval("GroupName") %></a></ItemTemplate></asp:TemplateColumn>
<asp:TemplateColumn HeaderText="会员数"><ItemTemplate><a href="admin_member.aspx?gid=<%# Eval("Groupid") %>"><%# Eval("MemberNum") %></a></ItemTemplate></asp:TemplateColumn>
<asp:TemplateColumn HeaderText="操作"><ItemTemplate><asp:LinkButton ID="DeleteBtn" runat="server" CommandName="Delete" Text="删除" /></ItemTemplate></asp:TemplateColumn>
</Columns>
</asp:DataGrid>
<%= NextPrev %> <%= Pagination %>
</form>
</body>
</html>
