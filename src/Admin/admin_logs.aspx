<%@ Page Language="C#" AutoEventWireup="true" Inherits="DaldeZo.Admin.Logs" %>
<html>
<head runat="server"><title></title></head>
<body>
<form id="TableForm" runat="server">
<asp:DataGrid ID="LogsGrid" runat="server" OnItemDataBound="LogsGrid_ItemDataBound">
<Columns>
<asp:TemplateColumn HeaderText="选择"><ItemTemplate><asp:CheckBox ID="LogChk" runat="server" /></ItemTemplate></asp:TemplateColumn>
<asp:BoundColumn DataField="Logid" HeaderText="编号" />
<asp:BoundColumn DataField="MemberName" HeaderText="管理员" />
<asp:BoundColumn DataField="LogContent" HeaderText="操作" />
<asp:BoundColumn DataField="LogTime" HeaderText="时间" />
</Columns>
</asp:DataGrid>
<p><input type="checkbox" onclick="CheckAll(this)" />全选 <asp:Button ID="DeleteBtn" runat="server" Text="删除选中的日志" OnClick="DeleteBtn_Click" /> <asp:Button ID="DeleteAllBtn" runat="server" Text="清空日志" OnClick="DeleteAllBtn_Click" /></p>
<p><%= NextPrev %> <%= Pagination %></p>
</form>
</body>
</html>
