<%@ Page Language="C#" AutoEventWireup="true" Inherits="DaldeZo.Admin.Link" %>
<html>
<head runat="server"><title></title></head>
<body>
<form id="TableForm" runat="server">
<asp:DataGrid ID="LinkGrid" runat="server" OnItemDataBound="LinkGrid_ItemDataBound">
<Columns>
<asp:TemplateColumn HeaderText="<input type='checkbox' onclick='CheckAll(this)' />"><ItemTemplate><asp:CheckBox ID="LinkChk" runat="server" /></ItemTemplate></asp:TemplateColumn>
<asp:TemplateColumn HeaderText="网站名称"><ItemTemplate><a href="admin_linkedit.aspx?id=<%# Eval("Linkid") %>"><%# Eval("LinkName") %></a></ItemTemplate></asp:TemplateColumn>
<asp:TemplateColumn HeaderText="网址"><ItemTemplate><a href="<%# Eval("LinkUrl") %>" target="_blank"><%# Eval("LinkUrl") %></a></ItemTemplate></asp:TemplateColumn>
<asp:TemplateColumn HeaderText="Logo"><ItemTemplate><%# GetLogo(Eval("LinkLogo")) %></ItemTemplate></asp:TemplateColumn>
<asp:BoundColumn DataField="LinkRemark" HeaderText="说明" />
<asp:TemplateColumn HeaderText="提交者"><ItemTemplate><%# Eval("Memberid") == DBNull.Value ? Eval("MemberName") : "<a href=\"admin_memberedit.aspx?id=" + Eval("Memberid") + "\">" + Eval("MemberName") + "</a>" %></ItemTemplate></asp:TemplateColumn>
<asp:TemplateColumn HeaderText="状态"><ItemTemplate><%# (bool)Eval("LinkPassed") ? "已审核" : "未审核" %></ItemTemplate></asp:TemplateColumn>
</Columns>
</asp:DataGrid>
<%= NextPrev %> <%= Pagination %><br />
<asp:Button ID="LinkChkBtn" runat="server" Text="审核" OnClick="LinkChkBtn_Click" /> <asp:Button ID="DeleteBtn" runat="server" Text="删除" OnClick="DeleteBtn_Click" />
</form>
</body>
</html>
