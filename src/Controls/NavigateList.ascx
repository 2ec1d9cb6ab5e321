<%@ Control Language="C#" AutoEventWireup="true" Inherits="DaldeZo.Controls.NavigateList" %>
<div class="header">
<a href="<%= SiteUrl %>" title="<%= SiteName %>"><img alt="<%= SiteName %>" src="<%= Logo %>" /></a>
<embed class="banner" src="<%= Banner %>" />
</div>
<div class="navbar"><a href="index.aspx">首页</a> <a href="topic.aspx">专题</a> <a href="hot.aspx">热点</a> <a href="search.aspx">搜索</a> <a href="links.aspx">友情链接</a> <a href="polls.aspx">调查</a> <a href="message.aspx">留言</a> <a href="memberlist.aspx">会员</a> <a href="navigatemap.aspx">网站地图</a>
<%= GetPopMenu("", 8, true) %>
</div>
