<%@ Page Language="C#" AutoEventWireup="true" Inherits="DaldeZo.Admin.Bulletin" %>
<html>
<head runat="server"><title></title></head>
<body>
<form id="TableForm" runat="server">
<p><a href="admin_bulletinadd.aspx">添加公告</a></p>
<asp:DataGrid ID="BulletinGrid" runat="server" OnItemDataBound="BulletinGrid_ItemDataBound">
<Columns>
<asp:TemplateColumn HeaderText="选择"><ItemTemplate><asp:CheckBox ID="BulletinChk" runat="server" /></ItemTemplate></asp:TemplateColumn>
<asp:TemplateColumn HeaderText="标题"><ItemTemplate><a href="admin_bulletinedit.aspx?id=<%# Eval("Bulletinid") %>"><%# Eval("BulletinTitle") %></a></ItemTemplate></asp:TemplateColumn>
<asp:BoundColumn DataField="MemberName" HeaderText="发布人" />
<asp:BoundColumn DataField="AddDate" HeaderText="发布时间" />
<asp:BoundColumn DataField="EndDate" HeaderText="截止时间" />
<asp:TemplateColumn HeaderText="过期"><ItemTemplate><%# GetEnd(Eval("EndDate")) %></ItemTemplate></asp:TemplateColumn>
<asp:TemplateColumn HeaderText="操作"><ItemTemplate><a href="admin_bulletinedit.aspx?id=<%# Eval("Bulletinid") %>">修改</a></ItemTemplate></asp:TemplateColumn>
</Columns>
</asp:DataGrid>
<p><input type="checkbox" onclick="CheckAll(this)" />全选 <asp:Button ID="DeleteBtn" runat="server" Text="删除选中的公告" OnClick="DeleteBtn_Click" /></p>
<p><%= NextPrev %> <%= Pagination %></p>
</form>
</body>
</html>
