<%@ Control Language="C#" AutoEventWireup="true" Inherits="DaldeZo.Controls.PollList" %>
<asp:Repeater ID="VoteItemsList" runat="server">
<ItemTemplate><form method="post" action="pollview.aspx"><strong><%# Eval("VoteTitle") %></strong><br />
<%# Eval("VoteItems") %>
<input type="submit" value="投票" /> <a href="pollview.aspx?Pollid=<%# Eval("Voteid") %>&amp;poll=view">查看</a>
</form></ItemTemplate>
</asp:Repeater>
<asp:Literal ID="NoPollLit" runat="server" Text="暂无调查" />
