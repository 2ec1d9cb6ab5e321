<%@ Page Language="C#" AutoEventWireup="true" Inherits="DaldeZo.Admin.KeyAdd" %>
<html>
<head runat="server"><title></title></head>
<body>
<form id="KeyAddForm" runat="server">
<table>
<tr><td>关键字：</td><td><asp:TextBox ID="KeyNameTxt" runat="server" /><asp:RequiredFieldValidator ID="LinkNameValR" runat="server" ControlToValidate="KeyNameTxt" ErrorMessage="请输入关键字" /><asp:RegularExpressionValidator ID="KeyNameValRE" runat="server" ControlToValidate="KeyNameTxt" ErrorMessage="关键字至少两个字且不能以数字开头" /></td></tr>
<tr><td>链接：</td><td><asp:TextBox ID="KeyUrlTxt" runat="server" /><asp:RegularExpressionValidator ID="KeyUrlValRE" runat="server" ControlToValidate="KeyUrlTxt" ErrorMessage="请输入正确的网址" /></td></tr>
<tr><td>说明：</td><td><asp:TextBox ID="KeyAltTxt" runat="server" /></td></tr>
<tr><td></td><td><asp:Button ID="KeyAddBtn" runat="server" Text="添加" OnClick="KeyAddBtn_Click" /></td></tr>
</table>
</form>
</body>
</html>
