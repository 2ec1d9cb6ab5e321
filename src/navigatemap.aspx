<%@ Page Language="C#" AutoEventWireup="true" Inherits="DaldeZo.Pages.NavigateMap" %>
<%@ Register TagPrefix="uc" TagName="NavigateList" Src="~/Controls/NavigateList.ascx" %>
<%@ Register TagPrefix="uc" TagName="MapTree" Src="~/Controls/MapTree.ascx" %>
<%@ Register TagPrefix="uc" TagName="CopyRight" Src="~/Controls/CopyRight.ascx" %>
<html>
<head runat="server"><title></title></head>
<body>
<uc:NavigateList ID="UC_NavigateList" runat="server" />
<uc:MapTree ID="UC_MapTree" runat="server" />
<uc:CopyRight ID="UC_CopyRight" runat="server" />
</body>
</html>
