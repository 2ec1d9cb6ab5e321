<%@ Page Language="C#" AutoEventWireup="true" Inherits="DaldeZo.Pages.Bulletin" %>
<html>
<head runat="server"><title></title></head>
<body>
<h3><%= BulletinTitle %></h3>
<div><%= BulletinBody %></div>
<div class="info">发布：<%= MemberName %> 时间：<%= AddDate %> 有效期至：<%= EndDate %></div>
</body>
</html>
