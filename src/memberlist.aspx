<%@ Page Language="C#" AutoEventWireup="true" Inherits="DaldeZo.Pages.MemberList" %>
<%@ Register TagPrefix="uc" TagName="NavigateList" Src="~/Controls/NavigateList.ascx" %>
<%@ Register TagPrefix="uc" TagName="CopyRight" Src="~/Controls/CopyRight.ascx" %>
<html>
<head runat="server"><title></title></head>
<body>
<uc:NavigateList ID="UC_NavigateList" runat="server" />
<form method="get" action="memberlist.aspx">会员名：<input name="who" type="text" /> <input type="submit" value="搜索" /> <%= MemberGroup %></form>
<asp:DataGrid ID="MemberGrid" runat="server" OnItemDataBound="MemberGrid_ItemDataBound">
<Columns>
<asp:TemplateColumn HeaderText="会员名"><ItemTemplate><a href="memberprofile.aspx?Memberid=<%# Eval("Memberid") %>"><%# Eval("MemberName") %></a></ItemTemplate></asp:TemplateColumn>
<asp:BoundColumn HeaderText="会员组" DataField="GroupName" />
<asp:TemplateColumn HeaderText="性别"><ItemTemplate><%# (bool)Eval("Sex") ? "男" : "女" %></ItemTemplate></asp:TemplateColumn>
<asp:TemplateColumn HeaderText="Email"><ItemTemplate><%# GetEmail((string)Eval("Email"), (bool)Eval("HideEmail"), 30) %></ItemTemplate></asp:TemplateColumn>
<asp:BoundColumn HeaderText="登陆次数" DataField="LogTimes" />
<asp:BoundColumn HeaderText="注册日期" DataField="AddDate" DataFormatString="{0:d}" />
<asp:TemplateColumn HeaderText="状态"><ItemTemplate><%# (bool)Eval("MemberLock") ? "冻结" : ((bool)Eval("Vip") ? "VIP" : "") %></ItemTemplate></asp:TemplateColumn>
</Columns>
</asp:DataGrid>
<%= NextPrev %> <%= Pagination %>
<uc:CopyRight ID="UC_CopyRight" runat="server" />
</body>
</html>
