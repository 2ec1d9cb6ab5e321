<%@ Page Language="C#" AutoEventWireup="true" Inherits="DaldeZo.Utility.Imprint" %>
<html>
<head id="Head1" runat="server"><title></title></head>
<body>
<table>
<tr><td>程序名称：</td><td><asp:Literal ID="AppNameLit" runat="server" /></td></tr>
<tr><td>版本：</td><td><asp:Literal ID="EditionLit" runat="server" /></td></tr>
<tr><td>版本号：</td><td><asp:Literal ID="VerLit" runat="server" /></td></tr>
<tr><td>.NET 版本：</td><td><asp:Literal ID="DotNetVerLit" runat="server" /></td></tr>
<tr><td>作者：</td><td><asp:Literal ID="AuthorLit" runat="server" /></td></tr>
<tr><td colspan="2"><asp:Literal ID="CopyRightLit" runat="server" /></td></tr>
</table>
</body>
</html>
