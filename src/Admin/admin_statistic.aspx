<%@ Page Language="C#" AutoEventWireup="true" Inherits="DaldeZo.Admin.Statistic" %>
<html>
<head runat="server"><title></title></head>
<body>
<form id="TableForm" runat="server">
<p><%= StatisticInfo %></p>
<asp:DataGrid ID="StatisticGrid" runat="server" OnItemDataBound="StatisticGrid_ItemDataBound">
<Columns>
<asp:BoundColumn DataField="AccessTime" HeaderText="访问时间" />
<asp:BoundColumn DataField="Address" HeaderText="IP地址" />
<asp:TemplateColumn HeaderText="访问页面"><ItemTemplate><%# Format(Eval("AccessPage").ToString(), 50) %></ItemTemplate></asp:TemplateColumn>
</Columns>
</asp:DataGrid>
<p><%= NextPrev %> <%= Pagination %></p>
</form>
</body>
</html>
