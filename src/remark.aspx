<%@ Page Language="C#" AutoEventWireup="true" Inherits="DaldeZo.Pages.Remark" %>
<html>
<head runat="server"><title></title></head>
<body>
<h3><a href="shownews.aspx?Newsid=<%= Articleid %>"><%= ArticleTitle %></a> 的评论</h3>
<asp:Repeater ID="RemarkList" runat="server">
<ItemTemplate><p><%# Layer-- %>楼 <%# Eval("MemberName") %> <%# Eval("AddTime") %> <%# Eval("Face") %><br />
<%# Eval("RemarkBody") %></p>
</ItemTemplate>
</asp:Repeater>
<p><%= NextPrev %> <%= Pagination %></p>
<asp:PlaceHolder ID="CanRemarkPH" runat="server">
<form method="post" action="remark.aspx">
<input type="hidden" name="Newsid" value="<%= Articleid %>" />
<input type="hidden" name="face" value="" />
<textarea name="body" rows="4" cols="50" onkeyup="CheckLength(this,255)"></textarea><br />
<input type="submit" value="发表评论" />
</form>
</asp:PlaceHolder>
</body>
</html>
