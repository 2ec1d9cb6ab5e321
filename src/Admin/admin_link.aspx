<%@ Page Language="C#" AutoEventWireup="true" Inherits="DaldeZo.Admin.Link" %>
<html>
<head runat="server"><title></title></head>
<body>
<form id="TableForm" runat="server">
<asp:DataGrid ID="LinkGrid" runat="server" OnItemDataBound="LinkGrid_ItemDataBound">
<Columns>
<asp:TemplateColumn HeaderText="<input type='checkbox' onclick='CheckAll(this)' />"><ItemTemplate><asp:CheckBox ID="LinkChk" runat="server" /></ItemTemplate></asp:TemplateColumn>
<asp:TemplateColumn HeaderText="ÍøÕ¾Ãû³Æ"><ItemTemplate><a href="admin_linkedit.aspx?id=<%# Eval("Linkid") %>"><%# Eval("LinkName") %></a></ItemTemplate></asp:TemplateColumn>
<asp:TemplateColumn HeaderText="ÍøÖ·"><ItemTemplate><a href="<%# Eval("LinkUrl") %>" target="_blank"><%# Eval("LinkUrl") %></a></ItemTemplate></asp:TemplateColumn>
<asp:TemplateColumn HeaderText="Logo"><ItemTemplate><%# GetLogo(Eval("LinkLogo")) %></ItemTemplate></asp:TemplateColumn>
<asp:BoundColumn DataField="LinkRemark" HeaderText="ËµÃ÷" />
<asp:TemplateColumn HeaderText="Ìá½»Õß"><ItemTemplate><%# Eval("Memberid") == DBNull.Value ? Eval("MemberName") : "<a href=\"admin_memberedit.aspx?id=" + Eval("Memberid") + "\">" + Eval("MemberName") + "</a>" %></ItemTemplate></asp:TemplateColumn>
<asp:TemplateColumn HeaderText="×´Ì¬"><ItemTemplate><%# (bool)Eval("LinkPassed") ? "ÒÑÉóºË" : "Î´ÉóºË" %></ItemTemplate></asp:TemplateColumn>
</Columns>
</asp:DataGrid>
<%= NextPrev %> <%= Pagination %><br />
<asp:Button ID="LinkChkBtn" runat="server" Text="ÉóºË" OnClick="LinkChkBtn_Click" /> <asp:Button ID="DeleteBtn" runat="server" Text="É¾³ý" OnClick="DeleteBtn_Click" />
</form>
</body>
</html>
