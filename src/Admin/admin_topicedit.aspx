<%@ Page Language="C#" AutoEventWireup="true" Inherits="DaldeZo.Admin.TopicEdit" %>
<html>
<head runat="server"><title></title></head>
<body>
<form id="TopicEditForm" runat="server">
<table>
<tr><td>专题名称：</td><td><asp:TextBox ID="TopicTxt" runat="server" /><asp:RequiredFieldValidator ID="TopicValR" runat="server" ControlToValidate="TopicTxt" ErrorMessage="请输入专题名称" /></td></tr>
<tr><td>皮肤：</td><td><asp:DropDownList ID="SkinDrop" runat="server" /></td></tr>
<tr><td>模板：</td><td><asp:DropDownList ID="TopicTempDrop" runat="server" /></td></tr>
<tr><td>专题图片：</td><td><asp:TextBox ID="TopicPicTxt" runat="server" /></td></tr>
<tr><td>专题说明：</td><td><asp:TextBox ID="TopicSummaryTxt" runat="server" TextMode="MultiLine" Rows="4" Columns="60" /></td></tr>
<tr><td>头部代码：</td><td><FTB:FreeTextBox ID="HeadCodeTxt" runat="server" /></td></tr>
<tr><td>底部代码：</td><td><FTB:FreeTextBox ID="FootCodeTxt" runat="server" /></td></tr>
<tr><td></td><td><asp:Button ID="TopicEditBtn" runat="server" Text="修改" OnClick="TopicEditBtn_Click" /></td></tr>
</table>
</form>
</body>
</html>
