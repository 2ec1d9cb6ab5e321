<%@ Control Language="C#" AutoEventWireup="true" Inherits="DaldeZo.Controls.MapTree" %>
<asp:Repeater ID="ClassRpt" runat="server">
<ItemTemplate><div class="maptree"><strong><%# GetClassLink((int)Eval("Classid"), (string)Eval("ClassName"), true) %></strong><br /><%# Eval("ChildList") %></div></ItemTemplate>
</asp:Repeater>
