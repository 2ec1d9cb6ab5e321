<%@ Control Language="C#" AutoEventWireup="true" Inherits="DaldeZo.Controls.TopicList" %>
<div class="topiclist"><strong>最新专题</strong>
<asp:Repeater ID="TopicRpt" runat="server">
<HeaderTemplate><ul></HeaderTemplate>
<ItemTemplate><li><%# GetTopicLink((int)Eval("Topicid"), (string)Eval("Topic"), 20) %></li></ItemTemplate>
<FooterTemplate></ul></FooterTemplate>
</asp:Repeater>
<asp:Literal ID="NoTopicLit" runat="server" Text="暂无专题" />
</div>
