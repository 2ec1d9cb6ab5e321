<%@ Page Language="C#" AutoEventWireup="true" Inherits="DaldeZo.Pages.ShowNews" %>
<%@ Register TagPrefix="uc" TagName="NavigateList" Src="~/Controls/NavigateList.ascx" %>
<%@ Register TagPrefix="uc" TagName="CopyRight" Src="~/Controls/CopyRight.ascx" %>
<html>
<head runat="server"><title></title></head>
<body>
<uc:NavigateList ID="UC_NavigateList" runat="server" />
<%= HeadCode %>
<div class="navigate">当前位置：<%= NavigateMenu %></div>
<h3><%= PageTitle %></h3>
<div class="info">作者：<a href="mailto:<%= AuthorEmail %>"><%= Author %></a> 来源：<a href="<%= SourceUrl %>" target="_blank"><%= Source %></a> 发布：<a href="memberprofile.aspx?Memberid=<%= Memberid %>"><%= AddUserName %></a> 时间：<%= AddTime %> 点击：<%= Hits %>
字号：<a href="javascript:FontSize('Content',16)">大</a> <a href="javascript:FontSize('Content',14)">中</a> <a href="javascript:FontSize('Content',12)">小</a></div>
<div id="Content"><%= PageContent %></div>
<div class="pages"><%= Pagination %></div>
<div>上一篇：<%= PrevArticle %><br />下一篇：<%= NextArticle %></div>
<div><a href="Utility/Mail.aspx?Newsid=<%= Articleid %>" target="_blank">发送给好友</a> <a href="remark.aspx?Newsid=<%= Articleid %>">查看评论</a></div>
<asp:Repeater ID="CorrelaRpt" runat="server">
<HeaderTemplate><strong>相关新闻</strong><ul></HeaderTemplate>
<ItemTemplate><li><%# GetNewsLink((int)Eval("Articleid"), (string)Eval("Title"), 40, false) %> <span class="time"><%# ((DateTime)Eval("AddTime")).ToShortDateString() %></span> 点击：<%# Eval("Hits") %></li></ItemTemplate>
<FooterTemplate></ul></FooterTemplate>
</asp:Repeater>
<asp:Repeater ID="RemarkRpt" runat="server">
<HeaderTemplate><strong>最新评论</strong><ul></HeaderTemplate>
<ItemTemplate><li><%# Eval("Face") %> <%# Eval("MemberName") %> <span class="time"><%# Eval("AddTime") %></span><br /><%# Format((string)Eval("RemarkBody"), 255) %></li></ItemTemplate>
<FooterTemplate></ul></FooterTemplate>
</asp:Repeater>
<asp:PlaceHolder ID="CanRemarkPH" runat="server">
<form method="post" action="remark.aspx">
<input name="Newsid" type="hidden" value="<%= Articleid %>" />
<select name="face"><option value=":)">:)</option><option value=":(">:(</option><option value=":D">:D</option><option value=":o">:o</option></select><br />
<textarea name="body" cols="60" rows="4" onkeyup="CheckLength(this,255)"></textarea><br />
<input type="submit" value="发表评论" />
</form>
</asp:PlaceHolder>
<%= FootCode %>
<uc:CopyRight ID="UC_CopyRight" runat="server" />
</body>
</html>
