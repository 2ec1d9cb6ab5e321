<%@ Control Language="C#" AutoEventWireup="true" Inherits="DaldeZo.Controls.ClassNavList" %>
<asp:Repeater ID="ParentClassRpt" runat="server">
<ItemTemplate><div class="classnav"><strong><%# GetClassLink(Convert.ToInt32(Eval("Classid")), (string)Eval("ClassName"), false) %></strong>
<asp:Repeater ID="ChildClassRpt" runat="server" DataSource='<%# ((System.Data.DataRowView)Container.DataItem).CreateChildView("Relation_ChildClass") %>'>
<ItemTemplate><%# GetClassLink(Convert.ToInt32(Eval("Classid")), (string)Eval("ClassName"), false) %> </ItemTemplate>
</asp:Repeater></div></ItemTemplate>
</asp:Repeater>
