<%@ Page Language="C#" AutoEventWireup="true" Inherits="DaldeZo.Utility.Mail" %>
<%@ Register TagPrefix="uc" TagName="CopyRight" Src="~/Controls/CopyRight.ascx" %>
<html>
<head runat="server"><title></title></head>
<body>
<form id="MailSendForm" runat="server">
<table>
<tr><td>您的名字：</td><td><asp:TextBox ID="UserNameTxt" runat="server" /><asp:RequiredFieldValidator ID="UserNameValR" runat="server" ControlToValidate="UserNameTxt" ErrorMessage="请输入您的名字" /></td></tr>
<tr><td>您的Email：</td><td><asp:TextBox ID="MailFromTxt" runat="server" /><asp:RequiredFieldValidator ID="MailFromValR" runat="server" ControlToValidate="MailFromTxt" ErrorMessage="请输入您的Email" /><asp:RegularExpressionValidator ID="MailFromValRE" runat="server" ControlToValidate="MailFromTxt" ErrorMessage="Email格式不正确" /></td></tr>
<tr><td>朋友的Email：</td><td><asp:TextBox ID="MailToTxt" runat="server" /><asp:RequiredFieldValidator ID="MailToValR" runat="server" ControlToValidate="MailToTxt" ErrorMessage="请输入朋友的Email" /></td></tr>
<tr><td></td><td><asp:Button ID="MailSendBtn" runat="server" Text="发送" OnClick="MailSendBtn_Click" /></td></tr>
</table>
</form>
<uc:CopyRight ID="UC_CopyRight" runat="server" />
</body>
</html>
