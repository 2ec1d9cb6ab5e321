<%@ Control Language="C#" AutoEventWireup="true" Inherits="DaldeZo.Controls.BigNewsList" %>
<div class="bignews">
<asp:Repeater ID="PictureRpt" runat="server">
<ItemTemplate><%# GetNewsImgLink((int)Eval("Articleid"), (string)Eval("Title"), Eval("TitleImg").ToString(), 150, 200) %><br /><%# GetNewsLink((int)Eval("Articleid"), (string)Eval("Title"), 20, (bool)Eval("HighLight")) %><br /></ItemTemplate>
</asp:Repeater>
<asp:PlaceHolder ID="NoPicturePH" runat="server"><img alt="" src="Images/no_picture.gif" /></asp:PlaceHolder>
<asp:Repeater ID="ArticleRpt" runat="server">
<HeaderTemplate><ul></HeaderTemplate>
<ItemTemplate><li>[<%# GetClassLink((int)Eval("Classid"), Eval("ClassName").ToString(), true) %>] <%# GetNewsLink((int)Eval("Articleid"), (string)Eval("Title"), 30, (DateTime)Eval("AddTime"), (bool)Eval("HighLight")) %></li></ItemTemplate>
<FooterTemplate></ul></FooterTemplate>
</asp:Repeater>
<asp:Literal ID="NoArticleLit" runat="server" Text="暂无头条新闻" />
</div>
