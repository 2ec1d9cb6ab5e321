<%@ Page Language="C#" AutoEventWireup="true" Inherits="DaldeZo.Admin.Poll" %>
<html>
<head runat="server"><title></title></head>
<body>
<form id="TableForm" runat="server">
<asp:DataGrid ID="PollGrid" runat="server" OnItemCommand="PollGrid_ItemCommand">
<Columns>
<asp:TemplateColumn HeaderText="<input type='checkbox' onclick='CheckAll(this)' />"><ItemTemplate><asp:CheckBox ID="PollChk" runat="server" /></ItemTemplate></asp:TemplateColumn>
<asp:BoundColumn DataField="Voteid" HeaderText="编号" />
<asp:TemplateColumn HeaderText="调查主题"><ItemTemplate><a href="admin_polledit.aspx?id=<%# Eval("Voteid") %>"><%# Eval("VoteTitle") %></a></ItemTemplate></asp:TemplateColumn>
<asp:BoundColumn DataField="VoteNum" HeaderText="总票数" />
<asp:TemplateColumn HeaderText="多选"><ItemTemplate><%# (bool)Eval("Multiple") ? "是" : "否" %></ItemTemplate></asp:TemplateColumn>
<asp:TemplateColumn HeaderText="首页显示"><ItemTemplate><%# (bool)Eval("inIndex") ? "是" : "否" %></ItemTemplate></asp:TemplateColumn>
<asp:TemplateColumn HeaderText="可查看结果"><ItemTemplate><%# (bool)Eval("CanView") ? "是" : "否" %></ItemTemplate></asp:TemplateColumn>
</Columns>
</asp:DataGrid>
<%= NextPrev %> <%= Pagination %><br />
<asp:Button ID="DeleteBtn" runat="server" Text="删除" OnClick="DeleteBtn_Click" />
</form>
</body>
</html>
