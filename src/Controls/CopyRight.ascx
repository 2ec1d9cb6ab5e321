<%@ Control Language="C#" AutoEventWireup="true" Inherits="DaldeZo.Controls.CopyRight" %>
<div class="copyright"><asp:Literal ID="CopyRightLit" runat="server" /></div>
