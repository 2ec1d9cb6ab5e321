<%@ Page Language="C#" AutoEventWireup="true" Inherits="DaldeZo.Admin.BulletinAdd" %>
<html>
<head runat="server"><title></title></head>
<body>
<form id="BulletinAddForm" runat="server">
<table>
<tr><td>标题：</td><td><asp:TextBox ID="BulletinTitleTxt" runat="server" Columns="60" /><asp:RequiredFieldValidator ID="BulletinTitleValR" runat="server" ControlToValidate="BulletinTitleTxt" ErrorMessage="请输入标题" /></td></tr>
<tr><td>内容：</td><td><FTB:FreeTextBox ID="BulletinBodyTxt" runat="server" /><asp:RequiredFieldValidator ID="BulletinBodyValR" runat="server" ControlToValidate="BulletinBodyTxt" ErrorMessage="请输入内容" /></td></tr>
<tr><td>截止日期：</td><td><asp:TextBox ID="EndDateTxt" runat="server" /><script type="text/javascript">DateInput('EndDateTxt', '<%= DateTime.Today.ToShortDateString() %>');</script></td></tr>
<tr><td></td><td><asp:Button ID="BulletinAddBtn" runat="server" Text="添加" OnClick="BulletinAddBtn_Click" /></td></tr>
</table>
</form>
</body>
</html>
