<%@ Control Language="C#" AutoEventWireup="true" Inherits="DaldeZo.Controls.LogoList" %>
<div class="logolist"><strong>友情链接</strong> <a href="links.aspx">更多</a>
<asp:DataList ID="LogoDataList" runat="server" RepeatColumns="6" RepeatDirection="Horizontal">
<ItemTemplate><%# GetLogo(Eval("LinkLogo") as string, (string)Eval("LinkName"), (string)Eval("LinkUrl")) %></ItemTemplate>
</asp:DataList>
<asp:Literal ID="NoLogoLit" runat="server" Text="暂无友情链接" />
</div>
