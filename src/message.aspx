<%@ Page Language="C#" AutoEventWireup="true" Inherits="DaldeZo.Pages.Message" %>
<%@ Register TagPrefix="uc" TagName="NavigateList" Src="~/Controls/NavigateList.ascx" %>
<%@ Register TagPrefix="uc" TagName="CopyRight" Src="~/Controls/CopyRight.ascx" %>
<html>
<head runat="server"><title></title></head>
<body>
<uc:NavigateList ID="UC_NavigateList" runat="server" />
<asp:DataList ID="MessageList" runat="server">
<ItemTemplate><p><%# Layer-- %>楼 <strong><%# Eval("Title") %></strong> <%# Eval("Caller") %> <%# Eval("CallerEmail") %> <%# Eval("AddTime") %><br />
<%# Eval("Content") %></p></ItemTemplate>
</asp:DataList>
<p><%= NextPrev %> <%= Pagination %></p>
<form id="MessageForm" runat="server">
<table>
<tr><td>标题：</td><td><asp:TextBox ID="TitleTxt" runat="server" /><asp:RequiredFieldValidator ID="TitleValR" runat="server" ControlToValidate="TitleTxt" ErrorMessage="请输入标题" /></td></tr>
<tr><td>姓名：</td><td><asp:TextBox ID="UserNameTxt" runat="server" /><asp:RequiredFieldValidator ID="UserNameValR" runat="server" ControlToValidate="UserNameTxt" ErrorMessage="请输入姓名" /></td></tr>
<tr><td>Email：</td><td><asp:TextBox ID="EmailTxt" runat="server" /><asp:RequiredFieldValidator ID="EmailValR" runat="server" ControlToValidate="EmailTxt" ErrorMessage="请输入Email" /><asp:RegularExpressionValidator ID="EmailValRE" runat="server" ControlToValidate="EmailTxt" ErrorMessage="Email格式不正确" /></td></tr>
<tr><td>内容：</td><td><asp:TextBox ID="ContentTxt" runat="server" TextMode="MultiLine" Rows="6" Columns="50" /><asp:RequiredFieldValidator ID="ContentValR" runat="server" ControlToValidate="ContentTxt" ErrorMessage="请输入内容" /></td></tr>
<tr><td></td><td><asp:Button ID="MessageAddBtn" runat="server" Text="提交" OnClick="MessageAddBtn_Click" /></td></tr>
</table>
</form>
<uc:CopyRight ID="UC_CopyRight" runat="server" />
</body>
</html>
