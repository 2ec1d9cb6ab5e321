<%@ Page Language="C#" AutoEventWireup="true" Inherits="DaldeZo.Pages.MemberProfile" %>
<%@ Register TagPrefix="uc" TagName="NavigateList" Src="~/Controls/NavigateList.ascx" %>
<%@ Register TagPrefix="uc" TagName="CopyRight" Src="~/Controls/CopyRight.ascx" %>
<html>
<head runat="server"><title></title></head>
<body>
<uc:NavigateList ID="UC_NavigateList" runat="server" />
<table>
<tr><td rowspan="9"><%= Photo %></td><td>会员名：</td><td><%= MemberName %></td><td>性　别：</td><td><%= Sex %></td></tr>
<tr><td>生　日：</td><td><%= Birthday %></td><td>血　型：</td><td><%= BloodType %></td></tr>
<tr><td>Email：</td><td><%= MemberEmail %></td><td>电　话：</td><td><%= Phone %></td></tr>
<tr><td>QQ：</td><td><%= QQ %></td><td>ICQ：</td><td><%= ICQ %></td></tr>
<tr><td>MSN：</td><td><%= MSN %></td><td>地　址：</td><td><%= Location %></td></tr>
<tr><td>职　业：</td><td><%= Job %></td><td>学　历：</td><td><%= Edu %></td></tr>
<tr><td></td><td>毕业学校：</td><td><%= School %></td><td>发表新闻：</td><td><%= AddNum %></td></tr>
<tr><td></td><td>登陆次数：</td><td><%= LogTimes %></td><td>最后登陆：</td><td><%= LastLog %></td></tr>
<tr><td></td><td>个人简介：</td><td colspan="3"><%= Introduction %></td></tr>
</table>
<strong><%= MemberName %> 添加的新闻</strong>
<asp:DataList ID="NewsList" runat="server">
<ItemTemplate><%# GetNewsLink((int)Eval("Articleid"), (string)Eval("Title"), 40, (DateTime)Eval("AddTime"), (bool)Eval("HighLight")) %> (<%# Eval("Hits") %>)<%# (bool)Eval("Passed") ? "" : " 待审" %></ItemTemplate>
</asp:DataList>
<%= NextPrev %> <%= Pagination %>
<uc:CopyRight ID="UC_CopyRight" runat="server" />
</body>
</html>
