<%@ Page Language="C#" AutoEventWireup="true" Inherits="DaldeZo.Admin.SendMail" %>
<html>
<head id="Head1" runat="server"><title></title></head>
<body>
<form id="TableForm" runat="server">
<asp:DataGrid ID="SendMailGrid" runat="server" OnItemDataBound="SendMailGrid_ItemDataBound">
<Columns>
<asp:TemplateColumn HeaderText="<input type='checkbox' onclick='CheckAll(this)' />"><ItemTemplate><asp:CheckBox ID="MailChk" runat="server" /></ItemTemplate></asp:TemplateColumn>
<asp:TemplateColumn HeaderText="邮件主题"><ItemTemplate><%# Format((string)Eval("Subject"), 40) %></ItemTemplate></asp:TemplateColumn>
<asp:BoundColumn DataField="Total" HeaderText="收件人数" />
<asp:BoundColumn DataField="AddTime" HeaderText="添加时间" />
<asp:BoundColumn DataField="MasterName" HeaderText="管理员" />
<asp:TemplateColumn HeaderText="操作"><ItemTemplate><a href="Admin_SendMail.aspx?AddTime=<%# HttpUtility.UrlEncode((string)Eval("AddTime")) %>">发送</a></ItemTemplate></asp:TemplateColumn>
</Columns>
</asp:DataGrid>
<asp:Button ID="DeleteBtn" runat="server" Text="删除" OnClick="DeleteBtn_Click" />
</form>
</body>
</html>
