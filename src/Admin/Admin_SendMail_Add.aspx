<%@ Page Language="C#" AutoEventWireup="true" Inherits="DaldeZo.Admin.SendMailAdd" %>
<html>
<head runat="server"><title></title></head>
<body>
<form id="TableForm" runat="server">
<table>
<tr><td>收件人：</td><td><asp:RadioButtonList ID="UserTypeRbl" runat="server" RepeatDirection="Horizontal" RepeatLayout="Flow"><asp:ListItem Value="0" Selected="True">指定会员</asp:ListItem><asp:ListItem Value="1">全部会员</asp:ListItem></asp:RadioButtonList></td></tr>
<tr><td>会员名：</td><td><asp:TextBox ID="MemberNameTxt" runat="server" Columns="50" /> 多个会员用“,”分隔<asp:RequiredFieldValidator ID="MemberNameValR" runat="server" ControlToValidate="MemberNameTxt" ErrorMessage="请输入会员名" /></td></tr>
<tr><td>邮件主题：</td><td><asp:TextBox ID="MailSubjectTxt" runat="server" Columns="50" /><asp:RequiredFieldValidator ID="MailSubjectValR" runat="server" ControlToValidate="MailSubjectTxt" ErrorMessage="请输入邮件主题" /></td></tr>
<tr><td>邮件内容：</td><td><FTB:FreeTextBox ID="MailBodyTxt" runat="server" /><asp:RequiredFieldValidator ID="MailBodyValR" runat="server" ControlToValidate="MailBodyTxt" ErrorMessage="请输入邮件内容" /></td></tr>
<tr><td></td><td><asp:Button ID="SendBtn" runat="server" Text="提交" OnClick="SendBtn_Click" /></td></tr>
</table>
</form>
</body>
</html>
