<%@ Page Language="C#" AutoEventWireup="true" Inherits="DaldeZo.Admin.Key" %>
<html>
<head runat="server"><title></title></head>
<body>
<form id="TableForm" runat="server">
<p><a href="admin_keyadd.aspx">添加关键字</a></p>
<asp:DataGrid ID="KeyGrid" runat="server" OnItemDataBound="KeyGrid_ItemDataBound">
<Columns>
<asp:TemplateColumn HeaderText="选择"><ItemTemplate><asp:CheckBox ID="KeyChk" runat="server" /></ItemTemplate></asp:TemplateColumn>
<asp:TemplateColumn HeaderText="关键字"><ItemTemplate><a href="admin_keyedit.aspx?id=<%# Eval("Keyid") %>"><%# Eval("KeyName") %></a></ItemTemplate></asp:TemplateColumn>
<asp:TemplateColumn HeaderText="链接"><ItemTemplate><a href="<%# Eval("KeyUrl") %>" target="_blank"><%# Format(Eval("KeyUrl").ToString(), 40) %></a></ItemTemplate></asp:TemplateColumn>
<asp:TemplateColumn HeaderText="说明"><ItemTemplate><%# Format(Eval("KeyAlt").ToString(), 20) %></ItemTemplate></asp:TemplateColumn>
<asp:TemplateColumn HeaderText="操作"><ItemTemplate><a href="admin_keyedit.aspx?id=<%# Eval("Keyid") %>">修改</a></ItemTemplate></asp:TemplateColumn>
</Columns>
</asp:DataGrid>
<p><input type="checkbox" onclick="CheckAll(this)" />全选 <asp:Button ID="DeleteBtn" runat="server" Text="删除选中的关键字" OnClick="DeleteBtn_Click" /></p>
<p><%= NextPrev %> <%= Pagination %></p>
</form>
</body>
</html>
