<%@ Page Language="C#" AutoEventWireup="true" Inherits="DaldeZo.Pages.MemberLogin" %>
<%@ Register TagPrefix="uc" TagName="NavigateList" Src="~/Controls/NavigateList.ascx" %>
<%@ Register TagPrefix="uc" TagName="CopyRight" Src="~/Controls/CopyRight.ascx" %>
<html>
<head runat="server"><title></title></head>
<body>
<uc:NavigateList ID="UC_NavigateList" runat="server" />
<%= LogInfo %>
<form id="LogForm" runat="server">
<table>
<tr><td>会员名：</td><td><asp:TextBox ID="MemberNameTxt" runat="server" /><asp:RequiredFieldValidator ID="MemberNameValR" runat="server" ControlToValidate="MemberNameTxt" ErrorMessage="请输入会员名" /></td></tr>
<tr><td>密　码：</td><td><asp:TextBox ID="MemberPassTxt" runat="server" TextMode="Password" /><asp:RequiredFieldValidator ID="MemberPassValR" runat="server" ControlToValidate="MemberPassTxt" ErrorMessage="请输入密码" /></td></tr>
<tr><td>保存：</td><td><asp:DropDownList ID="KeepLoginDrop" runat="server">
<asp:ListItem Value="0">不保存</asp:ListItem>
<asp:ListItem Value="1">保存一天</asp:ListItem>
<asp:ListItem Value="2">保存一周</asp:ListItem>
<asp:ListItem Value="3">保存一月</asp:ListItem>
<asp:ListItem Value="4">保存一年</asp:ListItem>
</asp:DropDownList></td></tr>
<tr><td></td><td><asp:Button ID="LoginBtn" runat="server" Text="登陆" OnClick="LoginBtn_Click" /> <a href="memberreg.aspx">注册</a> <a href="memberlostpass.aspx">忘记密码</a></td></tr>
</table>
</form>
<uc:CopyRight ID="UC_CopyRight" runat="server" />
</body>
</html>
