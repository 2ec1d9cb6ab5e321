<%@ Page Language="C#" AutoEventWireup="true" Inherits="DaldeZo.Pages.Hot" %>
<%@ Register TagPrefix="uc" TagName="NavigateList" Src="~/Controls/NavigateList.ascx" %>
<%@ Register TagPrefix="uc" TagName="CopyRight" Src="~/Controls/CopyRight.ascx" %>
<html>
<head runat="server"><title></title></head>
<body>
<uc:NavigateList ID="UC_NavigateList" runat="server" />
<asp:Repeater ID="ClassList" runat="server">
<ItemTemplate><div class="hot"><strong><%# GetClassLink((int)Eval("Classid"), (string)Eval("ClassName"), false) %></strong>
<asp:Repeater ID="ArticleRpt" runat="server" DataSource='<%# ((System.Data.DataRowView)Container.DataItem).CreateChildView("Relation_Article") %>'>
<HeaderTemplate><ul></HeaderTemplate>
<ItemTemplate><li><%# GetNewsLink((int)Eval("Articleid"), (string)Eval("Title"), 40, (DateTime)Eval("AddTime"), (bool)Eval("HighLight")) %> µã»÷£º<%# Eval("Hits") %></li></ItemTemplate>
<FooterTemplate></ul></FooterTemplate>
</asp:Repeater></div></ItemTemplate>
</asp:Repeater>
<uc:CopyRight ID="UC_CopyRight" runat="server" />
</body>
</html>
