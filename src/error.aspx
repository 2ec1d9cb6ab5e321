<%@ Page Language="C#" AutoEventWireup="true" Inherits="DaldeZo.Pages.Error" %>
<%@ Register TagPrefix="uc" TagName="CopyRight" Src="~/Controls/CopyRight.ascx" %>
<html>
<head runat="server"><title></title></head>
<body>
<div class="error"><%= RunError %></div>
<uc:CopyRight ID="UC_CopyRight" runat="server" />
</body>
</html>
