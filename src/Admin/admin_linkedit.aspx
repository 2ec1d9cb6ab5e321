<%@ Page Language="C#" AutoEventWireup="true" Inherits="DaldeZo.Admin.LinkEdit" %>
<html>
<head runat="server"><title></title></head>
<body>
<form id="LinkEditForm" runat="server">
<table>
<tr><td>网站名称：</td><td><asp:TextBox ID="LinkNameTxt" runat="server" /><asp:RequiredFieldValidator ID="LinkNameValR" runat="server" ControlToValidate="LinkNameTxt" ErrorMessage="请输入网站名称" /></td></tr>
<tr><td>网址：</td><td><asp:TextBox ID="LinkUrlTxt" runat="server" /><asp:RegularExpressionValidator ID="LinkUrlValRE" runat="server" ControlToValidate="LinkUrlTxt" ErrorMessage="网址格式不正确" /></td></tr>
<tr><td>Logo地址：</td><td><asp:TextBox ID="LinkLogoTxt" runat="server" /></td></tr>
<tr><td>网站说明：</td><td><asp:TextBox ID="LinkRemarkTxt" runat="server" TextMode="MultiLine" Rows="4" Columns="50" /><asp:RequiredFieldValidator ID="LinkRemarkValR" runat="server" ControlToValidate="LinkRemarkTxt" ErrorMessage="请输入网站说明" /></td></tr>
<tr><td></td><td><asp:CheckBox ID="LinkIndexChk" runat="server" Text="在首页显示" /></td></tr>
<tr><td></td><td><asp:Button ID="LinkEditBtn" runat="server" Text="修改" OnClick="LinkEditBtn_Click" /></td></tr>
</table>
</form>
</body>
</html>
