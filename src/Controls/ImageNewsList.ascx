<%@ Control Language="C#" AutoEventWireup="true" Inherits="DaldeZo.Controls.ImageNewsList" %>
<div class="imagenews">
<asp:DataList ID="PictureList" runat="server" RepeatColumns="4" RepeatDirection="Horizontal">
<ItemTemplate><%# GetNewsImgLink((int)Eval("Articleid"), (string)Eval("Title"), Eval("TitleImg").ToString(), 90, 120) %><br /><%# GetNewsLink((int)Eval("Articleid"), (string)Eval("Title"), 10, (bool)Eval("HighLight")) %></ItemTemplate>
</asp:DataList>
<asp:PlaceHolder ID="NoPicturePH" runat="server">тщнчм╪ф╛пбне</asp:PlaceHolder>
</div>
