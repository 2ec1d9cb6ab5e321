<%@ Page Language="C#" AutoEventWireup="true" Inherits="DaldeZo.Admin.Maintain" %>
<html>
<head runat="server"><title></title></head>
<body>
<form id="CompactDBForm" runat="server">
<p>站点状态：<%= StateInfo %></p>
<p>关闭站点时显示的信息：<br /><asp:TextBox ID="MessageTxt" runat="server" TextMode="MultiLine" Rows="4" Columns="60" /><br />
<asp:Button ID="CloseBtn" runat="server" OnClick="CloseBtn_Click" /></p>
<p>数据库大小：<%= DataBaseSize %> <asp:Button ID="CompressBtn" runat="server" Text="压缩数据库" OnClick="CompressBtn_Click" /></p>
<p><asp:Button ID="UpdateCacheBtn" runat="server" Text="重建缓存" OnClick="UpdateCacheBtn_Click" /></p>
<p><asp:Button ID="UpdateHtmlBtn" runat="server" Text="删除静态页面" OnClick="UpdateHtmlBtn_Click" /></p>
</form>
</body>
</html>
