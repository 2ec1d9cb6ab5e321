<%@ Page Language="C#" AutoEventWireup="true" Inherits="DaldeZo.Admin.Topic" %>
<html>
<head runat="server"><title></title></head>
<body>
<form id="TableForm" runat="server">
<asp:DataGrid ID="TopicGrid" runat="server" OnItemCommand="TopicGrid_ItemCommand" OnItemDataBound="TopicGrid_ItemDataBound">
<Columns>
<asp:BoundColumn DataField="Topicid" HeaderText="编号" />
<asp:TemplateColumn HeaderText="专题"><ItemTemplate><a href="admin_topicedit.aspx?id=<%# Eval("Topicid") %>"><%# Eval("Topic") %></a></ItemTemplate></asp:TemplateColumn>
<asp:BoundColumn DataField="AddTime" HeaderText="添加时间" />
<asp:TemplateColumn HeaderText="操作"><ItemTemplate><a href="admin_topicedit.aspx?id=<%# Eval("Topicid") %>">修改</a> <asp:LinkButton ID="DeleteBtn" runat="server" CommandName="Delete" Text="删除" /></ItemTemplate></asp:TemplateColumn>
</Columns>
</asp:DataGrid>
<p><%= NextPrev %> <%= Pagination %></p>
<p><asp:Button ID="InitBtn" runat="server" Text="清除所有专题的详细设置" OnClick="InitBtn_Click" /> <asp:Button ID="UpdateHtmlBtn" runat="server" Text="删除静态专题页面" OnClick="UpdateHtmlBtn_Click" /></p>
</form>
</body>
</html>
