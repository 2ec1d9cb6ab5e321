<%@ Page Language="C#" AutoEventWireup="true" Inherits="DaldeZo.Admin.Main" %>
<html>
<head runat="server"><title></title></head>
<body>
<p>欢迎您，<%= MemberName %><%= AdminLevel %></p>
<asp:Literal ID="BulletinLit" runat="server" />
<table>
<tr><td>服务器名</td><td><%= MachineName %> (<%= ServerName %>)</td></tr>
<tr><td>操作系统</td><td><%= ServerOS %></td></tr>
<tr><td>CPU</td><td><%= CpuSum %> <%= CpuType %></td></tr>
<tr><td>服务器软件</td><td><%= ServerSoft %></td></tr>
<tr><td>.NET 版本</td><td><%= ServerNet %></td></tr>
<tr><td>站点路径</td><td><%= ServerPath %></td></tr>
<tr><td>时区</td><td><%= ServerArea %></td></tr>
<tr><td>脚本超时</td><td><%= ServerTimeOut %></td></tr>
<tr><td>服务器已运行(小时)</td><td><%= ServerStart %></td></tr>
<tr><td>进程启动时间</td><td><%= PrStart %></td></tr>
<tr><td>进程内存</td><td><%= AspNetN %></td></tr>
<tr><td>进程CPU时间(秒)</td><td><%= AspNetCpu %></td></tr>
<tr><td>会话数</td><td><%= ServerSessions %></td></tr>
<tr><td>Application 对象数</td><td><%= ServerApp %></td></tr>
<tr><td>缓存对象数</td><td><%= ServerCache %></td></tr>
<tr><td>应用程序内存</td><td><%= ServerAppN %></td></tr>
<tr><td>FSO 组件</td><td><%= ServerFso %></td></tr>
<tr><td>页面执行时间(毫秒)</td><td><%= RunTime %></td></tr>
</table>
<asp:Literal ID="VersionTxt" runat="server" Visible="false" />
</body>
</html>
