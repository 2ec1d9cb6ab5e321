<%@ Page Language="C#" AutoEventWireup="true" Inherits="DaldeZo.Admin.ArticleMove" %>
<html>
<head runat="server"><title></title></head>
<body>
<form id="MoveForm" runat="server">
<p>把 <asp:DropDownList ID="OldClassDrop" runat="server" /> 的全部新闻移到 <asp:DropDownList ID="NewClassDrop" runat="server" /> <asp:Button ID="MoveBtn" runat="server" Text="移动" OnClick="MoveBtn_Click" /></p>
</form>
</body>
</html>
