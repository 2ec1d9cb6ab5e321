<%@ Page Language="C#" AutoEventWireup="true" Inherits="DaldeZo.Admin.SkinEdit" %>
<html>
<head id="Head1" runat="server"><title></title></head>
<body>
<form id="SkinAddForm" runat="server">
<table>
<tr><td>皮肤名称：</td><td><asp:TextBox ID="SkinNameTxt" runat="server" /><asp:RequiredFieldValidator ID="SkinNameValR" runat="server" ControlToValidate="SkinNameTxt" ErrorMessage="请输入皮肤名称" /></td></tr>
<tr><td>样式文件：</td><td><asp:TextBox ID="SkinStyleTxt" runat="server" /><asp:RequiredFieldValidator ID="SkinStyleValR" runat="server" ControlToValidate="SkinStyleTxt" ErrorMessage="请输入样式文件" /></td></tr>
<tr><td>说明：</td><td><asp:TextBox ID="SkinRemarkTxt" runat="server" /></td></tr>
<tr><td></td><td><asp:Button ID="SkinEditBtn" runat="server" Text="修改" OnClick="SkinEditBtn_Click" /></td></tr>
</table>
</form>
</body>
</html>
