<%@ Control Language="C#" AutoEventWireup="true" Inherits="DaldeZo.Controls.LastNewsList" %>
<asp:DataList ID="ArticleList" runat="server">
<ItemTemplate><div class="lastnews"><strong><%# GetClassLink(Convert.ToInt32(Eval("Classid")), (string)Eval("ClassName"), false) %></strong>
<asp:Repeater ID="NewsRpt" runat="server" DataSource='<%# ((System.Data.DataRowView)Container.DataItem).CreateChildView("Relation_Article") %>'>
<HeaderTemplate><ul></HeaderTemplate>
<ItemTemplate><li><%# GetNewsLink((int)Eval("Articleid"), (string)Eval("Title"), 30, (DateTime)Eval("AddTime"), (bool)Eval("HighLight")) %> <span class="time"><%# ((DateTime)Eval("AddTime")).ToShortDateString() %></span></li></ItemTemplate>
<FooterTemplate></ul></FooterTemplate>
</asp:Repeater></div></ItemTemplate>
</asp:DataList>
