<%@ Page Language="C#" AutoEventWireup="true" Inherits="DaldeZo.Admin.Message" %>
<html>
<head runat="server"><title></title></head>
<body>
<form id="TableForm" runat="server">
<asp:DataGrid ID="MessageGrid" runat="server" OnItemDataBound="MessageGrid_ItemDataBound">
<Columns>
<asp:TemplateColumn HeaderText="<input type='checkbox' onclick='CheckAll(this)' />"><ItemTemplate><asp:CheckBox ID="MessageChk" runat="server" /></ItemTemplate></asp:TemplateColumn>
<asp:BoundColumn DataField="Title" HeaderText="标题" />
<asp:TemplateColumn HeaderText="内容"><ItemTemplate><%# Format((string)Eval("Content"), 50) %></ItemTemplate></asp:TemplateColumn>
<asp:BoundColumn DataField="Caller" HeaderText="留言者" />
<asp:BoundColumn DataField="CallerEmail" HeaderText="Email" />
<asp:BoundColumn DataField="CallerIP" HeaderText="IP" />
<asp:BoundColumn DataField="AddTime" HeaderText="时间" />
</Columns>
</asp:DataGrid>
<%= NextPrev %> <%= Pagination %><br />
<asp:Button ID="DeleteBtn" runat="server" Text="删除" OnClick="DeleteBtn_Click" />
</form>
</body>
</html>
