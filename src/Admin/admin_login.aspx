<%@ Page Language="C#" AutoEventWireup="true" Inherits="DaldeZo.Admin.Login" %>
<html>
<head runat="server"><title></title></head>
<body>
<form id="LoginForm" runat="server">
<table>
<tr><td>管理员：</td><td><asp:TextBox ID="AdminNameTxt" runat="server" /><asp:RequiredFieldValidator ID="AdminNameValR" runat="server" ControlToValidate="AdminNameTxt" ErrorMessage="请输入管理员名" /></td></tr>
<tr><td>密　码：</td><td><asp:TextBox ID="AdminPwdTxt" runat="server" TextMode="Password" /><asp:RequiredFieldValidator ID="AdminPwdValR" runat="server" ControlToValidate="AdminPwdTxt" ErrorMessage="请输入密码" /></td></tr>
<tr><td>验证码：</td><td><asp:TextBox ID="ValidateTxt" runat="server" Columns="6" /> <img alt="验证码" src="verifyimg.aspx" /><asp:RequiredFieldValidator ID="ValidateValR" runat="server" ControlToValidate="ValidateTxt" ErrorMessage="请输入验证码" /></td></tr>
<tr><td></td><td><asp:Button ID="LoginBtn" runat="server" Text="登陆" OnClick="LoginBtn_Click" /></td></tr>
</table>
</form>
<asp:Literal ID="CopyRight" runat="server" Visible="false" />
</body>
</html>
