<%@ Page Language="C#" AutoEventWireup="true" Inherits="DaldeZo.Admin.Error" %>
<html>
<head runat="server"><title></title></head>
<body>
<%= RunError %>
<asp:Literal ID="CopyRight" runat="server" Visible="false" />
</body>
</html>
