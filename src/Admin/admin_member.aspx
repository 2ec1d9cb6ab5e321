<%@ Page Language="C#" AutoEventWireup="true" Inherits="DaldeZo.Admin.Member" %>
<html>
<head runat="server"><title></title></head>
<body>
<form id="TableForm" runat="server">
<asp:DataGrid ID="MemberGrid" runat="server" OnItemCommand="MemberGrid_ItemCommand" OnItemDataBound="MemberGrid_ItemDataBound">
<Columns>
<asp:BoundColumn DataField="Memberid" HeaderText="编号" />
<asp:TemplateColumn HeaderText="会员名"><ItemTemplate><a href="admin_memberedit.aspx?id=<%# Eval("Memberid") %><%# UrlParameter %>"><%# Format((string)Eval("MemberName"), 20) %></a></ItemTemplate></asp:TemplateColumn>
<asp:TemplateColumn HeaderText="会员组"><ItemTemplate><a href="admin_member.aspx?gid=<%# Eval("Groupid") %>"><%# Eval("GroupName") %></a></ItemTemplate></asp:TemplateColumn>
<asp:TemplateColumn HeaderText="性别"><ItemTemplate><%# (bool)Eval("Sex") ? "男" : "女" %></ItemTemplate></asp:TemplateColumn>
<asp:BoundColumn DataField="AddNum" HeaderText="发表" />
<asp:BoundColumn DataField="AddDate" HeaderText="注册时间" />
<asp:TemplateColumn HeaderText="VIP"><ItemTemplate><asp:LinkButton ID="VipBtn" runat="server" CommandName="VIP" Text='<%# (bool)Eval("Vip") ? "取消VIP" : "设为VIP" %>' /></ItemTemplate></asp:TemplateColumn>
<asp:TemplateColumn HeaderText="状态"><ItemTemplate><%# (bool)Eval("MemberLock") ? "已冻结" : "正常" %> <asp:LinkButton ID="LockBtn" runat="server" CommandName="Lock" Text='<%# (bool)Eval("MemberLock") ? "解冻" : "冻结" %>' /></ItemTemplate></asp:TemplateColumn>
<asp:TemplateColumn HeaderText="操作"><ItemTemplate><asp:LinkButton ID="DeleteBtn" runat="server" CommandName="Delete" Text="删除" /></ItemTemplate></asp:TemplateColumn>
</Columns>
</asp:DataGrid>
<%= NextPrev %> <%= Pagination %>
</form>
<form action="admin_member.aspx" method="get">会员名：<input type="text" name="who" /> <input type="submit" value="搜索" /> <%= MemberGroup %></form>
</body>
</html>
