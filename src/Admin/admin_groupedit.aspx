<%@ Page Language="C#" AutoEventWireup="true" Inherits="DaldeZo.Admin.GroupEdit" %>
<html>
<head runat="server"><title></title></head>
<body>
<form id="GroupEditForm" runat="server">
<table>
<tr><td>会员组名：</td><td><asp:TextBox ID="GroupNameTxt" runat="server" /><asp:RequiredFieldValidator ID="GroupNameValR" runat="server" ControlToValidate="GroupNameTxt" ErrorMessage="请输入会员组名" /></td></tr>
<tr><td>管理权限：</td><td><asp:CheckBox ID="ArticleChk" runat="server" Text="新闻" /> <asp:CheckBox ID="BulletinChk" runat="server" Text="公告、调查" /> <asp:CheckBox ID="ClassChk" runat="server" Text="栏目、专题" /> <asp:CheckBox ID="MemberChk" runat="server" Text="会员" /> <asp:CheckBox ID="LinkChk" runat="server" Text="友情链接" /> <asp:CheckBox ID="MaintainChk" runat="server" Text="系统维护" /></td></tr>
<tr><td></td><td><asp:Button ID="GroupEditBtn" runat="server" Text="修改" OnClick="GroupEditBtn_Click" /></td></tr>
</table>
</form>
</body>
</html>
