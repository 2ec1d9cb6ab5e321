<%@ Page Language="C#" AutoEventWireup="true" Inherits="DaldeZo.Utility.LoginFrame" %>
<html>
<head runat="server"><title></title></head>
<body onload="DisplayLogin()">
<asp:PlaceHolder ID="LogPH" runat="server">
<form method="post" action="memberlogin.aspx">
会员名：<input name="MemberNameTxt" type="text" size="12" /><br />
密　码：<input name="MemberPassTxt" type="password" size="12" /><br />
<select name="KeepLoginDrop"><option value="0">不保存</option><option value="1">保存一天</option><option value="2">保存一周</option><option value="3">保存一月</option><option value="4">保存一年</option></select>
<input type="submit" value="登陆" /><br />
<a href="memberreg.aspx">注册</a> <a href="memberlostpass.aspx">忘记密码</a>
</form>
</asp:PlaceHolder>
<table id="LoginTbl" runat="server">
<tr><td>欢迎您，<%= MemberName %></td></tr>
<tr><td><%= AdminLink %></td></tr>
<tr><td><%= VipLink %></td></tr>
<tr><td><a href="membermodify.aspx">修改资料</a> <a href="memberlogout.aspx">退出登陆</a></td></tr>
</table>
</body>
</html>
