<%@ Page Language="C#" AutoEventWireup="true" Inherits="DaldeZo.Admin.Class" %>
<html>
<head runat="server"><title></title></head>
<body>
<form id="TableForm" runat="server">
<p><a href="admin_classadd.aspx">添加一级分类</a></p>
<asp:DataGrid ID="ClassGrid" runat="server" OnItemCommand="ClassGrid_ItemCommand" OnItemDataBound="ClassGrid_ItemDataBound">
<Columns>
<asp:TemplateColumn HeaderText="分类"><ItemTemplate><%# Eval("ImgTree") %><a href="Admin_ClassEdit.aspx?id=<%# Eval("Classid") %>"><%# Eval("ClassName") %></a></ItemTemplate></asp:TemplateColumn>
<asp:TemplateColumn HeaderText="排序"><ItemTemplate><asp:LinkButton ID="OrderUpBtn" runat="server" CommandName="OrderUp" Text="上移" /> <asp:LinkButton ID="OrderDownBtn" runat="server" CommandName="OrderDown" Text="下移" /></ItemTemplate></asp:TemplateColumn>
<asp:TemplateColumn HeaderText="操作"><ItemTemplate><a href="admin_classadd.aspx?id=<%# Eval("Classid") %>">添加子分类</a> <a href="Admin_ClassEdit.aspx?id=<%# Eval("Classid") %>">修改</a> <a href="admin_article.aspx?id=<%# Eval("Classid") %>">新闻</a> <asp:LinkButton ID="DeleteBtn" runat="server" CommandName="Delete" Text="删除" /></ItemTemplate></asp:TemplateColumn>
</Columns>
</asp:DataGrid>
<p><asp:Button ID="InitBtn" runat="server" Text="清除所有分类的详细设置" OnClick="InitBtn_Click" /> <asp:Button ID="UpdateHtmlBtn" runat="server" Text="删除静态分类页面" OnClick="UpdateHtmlBtn_Click" /></p>
</form>
</body>
</html>
