<%@ Control Language="C#" AutoEventWireup="true" Inherits="DaldeZo.Controls.HitsList" %>
<div class="hitslist"><strong>热门新闻</strong>
<asp:Repeater ID="ArticleRpt" runat="server">
<HeaderTemplate><ul></HeaderTemplate>
<ItemTemplate><li><%# GetNewsLink((int)Eval("Articleid"), (string)Eval("Title"), 20, (bool)Eval("HighLight")) %></li></ItemTemplate>
<FooterTemplate></ul></FooterTemplate>
</asp:Repeater>
<asp:Literal ID="NoHitsLit" runat="server" Text="暂无热门新闻" />
</div>
