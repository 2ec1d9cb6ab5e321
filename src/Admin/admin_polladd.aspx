<%@ Page Language="C#" AutoEventWireup="true" Inherits="DaldeZo.Admin.PollAdd" %>
<html>
<head runat="server"><title></title></head>
<body>
<form id="PollAddForm" runat="server">
<table>
<tr><td>调查主题：</td><td><asp:TextBox ID="VoteTitleTxt" runat="server" Columns="50" /><asp:RequiredFieldValidator ID="VoteTitleValR" runat="server" ControlToValidate="VoteTitleTxt" ErrorMessage="请输入调查主题" /></td></tr>
<tr><td>调查选项：<br />(每行一项)</td><td><asp:TextBox ID="VoteItemsTxt" runat="server" TextMode="MultiLine" Rows="8" Columns="50" /><asp:RequiredFieldValidator ID="VoteItemsValR" runat="server" ControlToValidate="VoteItemsTxt" ErrorMessage="请输入调查选项" /></td></tr>
<tr><td></td><td><asp:CheckBox ID="MultipleChk" runat="server" Text="多选" /> <asp:CheckBox ID="InIndexChk" runat="server" Text="首页显示" /> <asp:CheckBox ID="CanViewChk" runat="server" Text="允许查看结果" /></td></tr>
<tr><td></td><td><asp:Button ID="PollAddBtn" runat="server" Text="添加" OnClick="PollAddBtn_Click" /></td></tr>
</table>
</form>
</body>
</html>
