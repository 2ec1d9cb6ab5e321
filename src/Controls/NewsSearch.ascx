<%@ Control Language="C#" AutoEventWireup="true" Inherits="DaldeZo.Controls.NewsSearch" %>
<form method="get" action="search.aspx">
<input name="keyword" type="text" />
<select name="where"><option value="Title">标题</option><option value="Content">内容</option><option value="Summary">摘要</option></select>
<select name="Classid"><option value="">所有栏目</option><%= SelectOptions %></select>
<input type="submit" value="搜索" />
</form>
