<%@ Page Language="C#" AutoEventWireup="true" Inherits="DaldeZo.Admin.Skin" %>
<html>
<head runat="server"><title></title></head>
<body>
<form id="TableForm" runat="server">
<p><a href="admin_skinadd.aspx">添加皮肤</a></p>
<asp:DataGrid ID="SkinGrid" runat="server" OnDeleteCommand="SkinGrid_DeleteCommand" OnItemDataBound="SkinGrid_ItemDataBound">
<Columns>
<asp:TemplateColumn HeaderText="选择"><ItemTemplate><asp:CheckBox ID="SkinChk" runat="server" /></ItemTemplate></asp:TemplateColumn>
<asp:TemplateColumn HeaderText="皮肤名称"><ItemTemplate><a href="admin_skinedit.aspx?id=<%# Eval("Skinid") %>"><%# Eval("SkinName") %></a></ItemTemplate></asp:TemplateColumn>
<asp:TemplateColumn HeaderText="样式文件"><ItemTemplate><a href="admin_fileedit.aspx?filepath=<%# Server.UrlEncode(Eval("StyleUrl").ToString()) %>"><%# Eval("StyleUrl") %></a></ItemTemplate></asp:TemplateColumn>
<asp:TemplateColumn HeaderText="说明"><ItemTemplate><%# Eval("SkinRemark") %></ItemTemplate></asp:TemplateColumn>
<asp:TemplateColumn HeaderText="操作"><ItemTemplate><a href="admin_skinedit.aspx?id=<%# Eval("Skinid") %>">修改</a> <asp:LinkButton ID="DeleteBtn" runat="server" CommandName="Delete" Text="删除" /></ItemTemplate></asp:TemplateColumn>
</Columns>
</asp:DataGrid>
<p><input type="checkbox" onclick="CheckAll(this)" />全选 <asp:Button ID="DeleteBtn" runat="server" Text="删除选中的皮肤" OnClick="DeleteBtn_Click" /></p>
<p><%= NextPrev %> <%= Pagination %></p>
</form>
</body>
</html>
