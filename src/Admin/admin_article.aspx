<%@ Page Language="C#" AutoEventWireup="true" Inherits="DaldeZo.Admin.Article" %>
<html>
<head runat="server"><title></title></head>
<body>
<form id="TableForm" runat="server">
<asp:DataGrid ID="ArticleGrid" runat="server" OnItemCommand="ArticleGrid_ItemCommand" OnItemDataBound="ArticleGrid_ItemDataBound">
<Columns>
<asp:TemplateColumn HeaderText="选择"><ItemTemplate><asp:CheckBox ID="ArticleChk" runat="server" /></ItemTemplate></asp:TemplateColumn>
<asp:BoundColumn DataField="Articleid" HeaderText="编号" />
<asp:TemplateColumn HeaderText="标题"><ItemTemplate><a href="admin_articleedit.aspx?id=<%# Eval("Articleid") %><%# UrlParameter %>"><%# Format((string)Eval("Title"), 30) %></a><%# (bool)Eval("ImgNews") ? " [图]" : "" %></ItemTemplate></asp:TemplateColumn>
<asp:TemplateColumn HeaderText="分类"><ItemTemplate><a href="admin_article.aspx?id=<%# Eval("Classid") %>"><%# Eval("ClassName") %></a></ItemTemplate></asp:TemplateColumn>
<asp:BoundColumn DataField="AddTime" HeaderText="添加时间" />
<asp:TemplateColumn HeaderText="操作"><ItemTemplate><a href="admin_articleedit.aspx?id=<%# Eval("Articleid") %><%# UrlParameter %>">修改</a> <asp:LinkButton ID="SetOnTopBtn" runat="server" CommandName="SetOnTop" Text="固顶" /> <asp:LinkButton ID="DeleteBtn" runat="server" CommandName="Delete" Text="删除" /></ItemTemplate></asp:TemplateColumn>
</Columns>
</asp:DataGrid>
<p><input type="checkbox" onclick="CheckAll(this)" />全选 <asp:DropDownList ID="ClassDrop" runat="server" /> <asp:Button ID="ChangeClassBtn" runat="server" Text="转移选中的新闻" OnClick="ChangeClassBtn_Click" /> <asp:Button ID="DeleteBtn" runat="server" Text="删除选中的新闻" OnClick="DeleteBtn_Click" /> <asp:Button ID="UpdateHtmlBtn" runat="server" Text="删除静态页面" OnClick="UpdateHtmlBtn_Click" /></p>
<p><%= NextPrev %> <%= Pagination %></p>
</form>
<form action="admin_article.aspx" method="get">标题：<input type="text" name="keyword" /> <input type="submit" value="搜索" /> <a href="admin_articleadd.aspx">添加新闻</a> <a href="admin_articlechk.aspx">审核新闻</a> <a href="admin_articlemove.aspx">移动新闻</a></form>
</body>
</html>
