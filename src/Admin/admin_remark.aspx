<%@ Page Language="C#" AutoEventWireup="true" Inherits="DaldeZo.Admin.Remark" %>
<html>
<head runat="server"><title></title></head>
<body>
<form id="TableForm" runat="server">
<asp:DataGrid ID="RemarkGrid" runat="server" OnItemDataBound="RemarkGrid_ItemDataBound">
<Columns>
<asp:TemplateColumn HeaderText="<input type='checkbox' onclick='CheckAll(this)' />"><ItemTemplate><asp:CheckBox ID="RemarkChk" runat="server" /></ItemTemplate></asp:TemplateColumn>
<asp:TemplateColumn HeaderText="评论内容"><ItemTemplate><a href="admin_remarkedit.aspx?id=<%# Eval("Remarkid") %>"><%# Format((string)Eval("RemarkBody"), 40) %></a></ItemTemplate></asp:TemplateColumn>
<asp:TemplateColumn HeaderText="新闻"><ItemTemplate><a href="admin_remark.aspx?Newsid=<%# Eval("Articleid") %>"><%# Eval("Articleid") %></a></ItemTemplate></asp:TemplateColumn>
<asp:BoundColumn DataField="MemberName" HeaderText="发表者" />
<asp:BoundColumn DataField="MemberIP" HeaderText="IP" />
<asp:BoundColumn DataField="AddTime" HeaderText="时间" />
</Columns>
</asp:DataGrid>
<%= NextPrev %> <%= Pagination %><br />
<asp:Button ID="DeleteBtn" runat="server" Text="删除" OnClick="DeleteBtn_Click" />
</form>
</body>
</html>
