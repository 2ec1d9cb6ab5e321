<%@ Page Language="C#" AutoEventWireup="true" Inherits="DaldeZo.Pages.LinkAdd" %>
<%@ Register TagPrefix="uc" TagName="CopyRight" Src="~/Controls/CopyRight.ascx" %>
<html>
<head runat="server"><title></title></head>
<body>
<form id="LinkAddForm" runat="server">
<table>
<tr><td>网站名称：</td><td><asp:TextBox ID="LinkNameTxt" runat="server" /><asp:RequiredFieldValidator ID="LinkNameValR" runat="server" ControlToValidate="LinkNameTxt" ErrorMessage="请输入网站名称" /></td></tr>
<tr><td>网址：</td><td><asp:TextBox ID="LinkUrlTxt" runat="server" /><asp:RequiredFieldValidator ID="LinkUrlValR" runat="server" ControlToValidate="LinkUrlTxt" ErrorMessage="请输入网址" /><asp:RegularExpressionValidator ID="LinkUrlValRE" runat="server" ControlToValidate="LinkUrlTxt" ErrorMessage="网址格式不正确" /></td></tr>
<tr><td>Logo地址：</td><td><asp:TextBox ID="LinkLogoTxt" runat="server" /></td></tr>
<tr><td>简介：</td><td><asp:TextBox ID="LinkRemarkTxt" runat="server" TextMode="MultiLine" Rows="4" Columns="40" /><asp:RequiredFieldValidator ID="LinkRemarkValR" runat="server" ControlToValidate="LinkRemarkTxt" ErrorMessage="请输入简介" /></td></tr>
<tr><td></td><td><asp:CheckBox ID="LinkIndexChk" runat="server" Text="首页显示" /></td></tr>
<tr><td></td><td><asp:Button ID="LinkAddBtn" runat="server" Text="提交" OnClick="LinkAddBtn_Click" /></td></tr>
</table>
</form>
<uc:CopyRight ID="UC_CopyRight" runat="server" />
</body>
</html>
