<%@ Page Language="C#" AutoEventWireup="true" Inherits="DaldeZo.Admin.ArticleChk" %>
<html>
<head runat="server"><title></title></head>
<body>
<form id="TableForm" runat="server">
<asp:DataGrid ID="ArticleGrid" runat="server" OnItemDataBound="ArticleGrid_ItemDataBound">
<Columns>
<asp:TemplateColumn HeaderText="选择"><ItemTemplate><asp:CheckBox ID="ArticleChk" runat="server" /></ItemTemplate></asp:TemplateColumn>
<asp:BoundColumn DataField="Articleid" HeaderText="编号" />
<asp:TemplateColumn HeaderText="标题"><ItemTemplate><a href="admin_articleedit.aspx?id=<%# Eval("Articleid") %><%# UrlParameter %>"><%# Format((string)Eval("Title"), 30) %></a><%# (bool)Eval("ImgNews") ? " [图]" : "" %></ItemTemplate></asp:TemplateColumn>
<asp:TemplateColumn HeaderText="分类"><ItemTemplate><a href="admin_articlechk.aspx?id=<%# Eval("Classid") %>"><%# Eval("ClassName") %></a></ItemTemplate></asp:TemplateColumn>
<asp:BoundColumn DataField="AddTime" HeaderText="添加时间" />
</Columns>
</asp:DataGrid>
<p><input type="checkbox" onclick="CheckAll(this)" />全选 <asp:Button ID="CheckBtn" runat="server" Text="通过审核" OnClick="CheckBtn_Click" /> <asp:DropDownList ID="ClassDrop" runat="server" /> <asp:Button ID="ChangeClassBtn" runat="server" Text="转移选中的新闻" OnClick="ChangeClassBtn_Click" /> <asp:Button ID="DeleteBtn" runat="server" Text="删除选中的新闻" OnClick="DeleteBtn_Click" /></p>
<p><%= NextPrev %> <%= Pagination %></p>
</form>
<form action="admin_articlechk.aspx" method="get">标题：<input type="text" name="keyword" /> <input type="submit" value="搜索" /></form>
</body>
</html>
