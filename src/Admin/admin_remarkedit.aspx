<%@ Page Language="C#" AutoEventWireup="true" Inherits="DaldeZo.Admin.RemarkEdit" %>
<html>
<head runat="server"><title></title></head>
<body>
<form id="RemarkEditForm" runat="server">
<asp:TextBox ID="RemarkBodyTxt" runat="server" TextMode="MultiLine" Rows="6" Columns="60" /><asp:RequiredFieldValidator ID="RemarkBodyValR" runat="server" ControlToValidate="RemarkBodyTxt" ErrorMessage="请输入评论内容" /><br />
<asp:Button ID="RemarkEditBtn" runat="server" Text="修改" OnClick="RemarkEditBtn_Click" />
</form>
</body>
</html>
