<%@ Page Language="C#" AutoEventWireup="true" Inherits="DaldeZo.Pages.MemberLostPass" %>
<%@ Register TagPrefix="uc" TagName="NavigateList" Src="~/Controls/NavigateList.ascx" %>
<%@ Register TagPrefix="uc" TagName="CopyRight" Src="~/Controls/CopyRight.ascx" %>
<html>
<head runat="server"><title></title></head>
<body>
<uc:NavigateList ID="UC_NavigateList" runat="server" />
<form id="NewPassForm" runat="server">
<table>
<tr><td>注册Email：</td><td><asp:TextBox ID="EmailTxt" runat="server" /> <input id="EmailBtn" type="button" value="下一步" onclick="ExecuteValidate()" /></td></tr>
<tr><td><asp:Label ID="QuestionLbl" runat="server" /></td><td><asp:TextBox ID="AnswerTxt" runat="server" /> <input id="AnswerBtn" type="button" value="下一步" onclick="ExecuteValidate()" disabled="disabled" /></td></tr>
<tr><td>新密码：</td><td><asp:TextBox ID="NewPassTxt" runat="server" TextMode="Password" /> <asp:Button ID="NewPassBtn" runat="server" Text="确定" OnClick="NewPassBtn_Click" /></td></tr>
</table>
</form>
<uc:CopyRight ID="UC_CopyRight" runat="server" />
</body>
</html>
