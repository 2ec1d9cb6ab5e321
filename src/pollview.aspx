<%@ Page Language="C#" AutoEventWireup="true" Inherits="DaldeZo.Pages.PollView" %>
<%@ Register TagPrefix="uc" TagName="CopyRight" Src="~/Controls/CopyRight.ascx" %>
<html>
<head runat="server"><title></title></head>
<body>
<h3><%= PollTitle %></h3>
<p><%= VoteTip %></p>
<form method="post" action="pollview.aspx">
<%= VoteItems %>
<%= VoteSum %>
</form>
<uc:CopyRight ID="UC_CopyRight" runat="server" />
</body>
</html>
