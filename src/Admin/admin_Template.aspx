<%@ Page Language="C#" AutoEventWireup="true" Inherits="DaldeZo.Admin.Template" %>
<html>
<head id="Head1" runat="server"><title></title></head>
<body>
<form id="TableForm" runat="server">
<p><a href="admin_templateadd.aspx">添加模板</a></p>
<asp:DataGrid ID="TemplateGrid" runat="server" OnDeleteCommand="TemplateGrid_DeleteCommand" OnItemDataBound="TemplateGrid_ItemDataBound">
<Columns>
<asp:TemplateColumn HeaderText="选择"><ItemTemplate><asp:CheckBox ID="TemplateChk" runat="server" /></ItemTemplate></asp:TemplateColumn>
<asp:TemplateColumn HeaderText="模板名称"><ItemTemplate><a href="admin_templateedit.aspx?id=<%# Eval("Templateid") %>"><%# Eval("TemplateName") %></a></ItemTemplate></asp:TemplateColumn>
<asp:TemplateColumn HeaderText="页面"><ItemTemplate><%# GetSortName(Eval("TemplateSort").ToString()) %></ItemTemplate></asp:TemplateColumn>
<asp:TemplateColumn HeaderText="文件"><ItemTemplate><a href="admin_fileedit.aspx?filepath=<%# Server.UrlEncode(Eval("FileUrl").ToString()) %>"><%# Eval("FileUrl") %></a></ItemTemplate></asp:TemplateColumn>
<asp:TemplateColumn HeaderText="默认"><ItemTemplate><%# (bool)Eval("Default") ? "是" : "否" %></ItemTemplate></asp:TemplateColumn>
<asp:TemplateColumn HeaderText="操作"><ItemTemplate><a href="admin_templateedit.aspx?id=<%# Eval("Templateid") %>">修改</a> <asp:LinkButton ID="DeleteBtn" runat="server" CommandName="Delete" Text="删除" /></ItemTemplate></asp:TemplateColumn>
</Columns>
</asp:DataGrid>
<p><input type="checkbox" onclick="CheckAll(this)" />全选 <asp:Button ID="DeleteBtn" runat="server" Text="删除选中的模板" OnClick="DeleteBtn_Click" /></p>
<p><%= NextPrev %> <%= Pagination %></p>
</form>
</body>
</html>
