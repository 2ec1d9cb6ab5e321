<%@ Control Language="C#" AutoEventWireup="true" Inherits="DaldeZo.Controls.WeekHitsList" %>
<div class="weekhitslist"><strong>本周热点</strong>
<asp:Repeater ID="ArticleRpt" runat="server">
<HeaderTemplate><ul></HeaderTemplate>
<ItemTemplate><li><%# GetNewsLink((int)Eval("Articleid"), (string)Eval("Title"), 20, (bool)Eval("HighLight")) %></li></ItemTemplate>
<FooterTemplate></ul></FooterTemplate>
</asp:Repeater>
<asp:Literal ID="NoWeekHitsLit" runat="server" Text="暂无本周热点" />
</div>
