<%@ Page Language="C#" AutoEventWireup="true" Inherits="DaldeZo.Pages.Polls" %>
<%@ Register TagPrefix="uc" TagName="CopyRight" Src="~/Controls/CopyRight.ascx" %>
<html>
<head runat="server"><title></title></head>
<body>
<asp:DataGrid ID="PollGrid" runat="server" OnItemDataBound="PollGrid_ItemDataBound">
<Columns>
<asp:TemplateColumn HeaderText="调查"><ItemTemplate><a href="pollview.aspx?Pollid=<%# Eval("Voteid") %>&amp;poll=view"><%# Eval("VoteTitle") %></a></ItemTemplate></asp:TemplateColumn>
<asp:TemplateColumn HeaderText="总投票数"><ItemTemplate><%# Eval("VoteNum") %></ItemTemplate></asp:TemplateColumn>
</Columns>
</asp:DataGrid>
<p><%= NextPrev %> <%= Pagination %></p>
<uc:CopyRight ID="UC_CopyRight" runat="server" />
</body>
</html>
