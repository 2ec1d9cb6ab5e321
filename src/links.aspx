<%@ Page Language="C#" AutoEventWireup="true" Inherits="DaldeZo.Pages.Links" %>
<%@ Register TagPrefix="uc" TagName="NavigateList" Src="~/Controls/NavigateList.ascx" %>
<%@ Register TagPrefix="uc" TagName="CopyRight" Src="~/Controls/CopyRight.ascx" %>
<html>
<head runat="server"><title></title></head>
<body>
<uc:NavigateList ID="UC_NavigateList" runat="server" />
<p><a href="linkadd.aspx">…Í«Î”—«È¡¥Ω”</a></p>
<asp:DataGrid ID="LinkGrid" runat="server" OnItemDataBound="LinkGrid_ItemDataBound">
<Columns>
<asp:TemplateColumn HeaderText="Logo"><ItemTemplate><%# GetLogo(Eval("LinkLogo")) %></ItemTemplate></asp:TemplateColumn>
<asp:TemplateColumn HeaderText="Õ¯’æ"><ItemTemplate><a href="<%# Eval("LinkUrl") %>" target="_blank"><%# Eval("LinkName") %></a></ItemTemplate></asp:TemplateColumn>
<asp:TemplateColumn HeaderText="ºÚΩÈ"><ItemTemplate><%# Eval("LinkRemark") %></ItemTemplate></asp:TemplateColumn>
<asp:TemplateColumn HeaderText="ª·‘±"><ItemTemplate><a href="memberprofile.aspx?Memberid=<%# Eval("Memberid") %>"><%# Eval("MemberName") %></a></ItemTemplate></asp:TemplateColumn>
<asp:TemplateColumn><ItemTemplate><a href="linkedit.aspx?id=<%# Eval("Linkid") %>"><%# CanEdit(Eval("MemberName")) %></a></ItemTemplate></asp:TemplateColumn>
</Columns>
</asp:DataGrid>
<p><%= NextPrev %> <%= Pagination %></p>
<uc:CopyRight ID="UC_CopyRight" runat="server" />
</body>
</html>
