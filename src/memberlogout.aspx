<%@ Page Language="C#" AutoEventWireup="true" Inherits="DaldeZo.Pages.MemberLogout" %>
<%@ Register TagPrefix="uc" TagName="CopyRight" Src="~/Controls/CopyRight.ascx" %>
<html>
<head runat="server"><title></title></head>
<body onload="Clock()">
<p>您已退出登陆，<span id="Rest">5</span> 秒后返回<a href="index.aspx">网站首页</a>。</p>
<uc:CopyRight ID="UC_CopyRight" runat="server" />
</body>
</html>
