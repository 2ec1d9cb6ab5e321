<%@ Page Language="C#" AutoEventWireup="true" Inherits="DaldeZo.Admin.FileEdit" %>
<html>
<head runat="server"><title></title></head>
<body>
<form id="TableForm" runat="server">
<p><asp:Label ID="CurrentFile" runat="server" /></p>
<p><asp:TextBox ID="FileBody" runat="server" TextMode="MultiLine" Rows="30" Columns="100" /></p>
<p><asp:Button ID="FileEditBtn" runat="server" Text="±£´æ" OnClick="FileEditBtn_OnClick" /></p>
</form>
</body>
</html>
