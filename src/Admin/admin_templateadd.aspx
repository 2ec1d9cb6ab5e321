<%@ Page Language="C#" AutoEventWireup="true" Inherits="DaldeZo.Admin.TemplateAdd" %>
<html>
<head runat="server"><title></title></head>
<body>
<form id="TemplateAddForm" runat="server">
<table>
<tr><td>模板名称：</td><td><asp:TextBox ID="TemplateNameTxt" runat="server" /><asp:RequiredFieldValidator ID="TemplateNameValR" runat="server" ControlToValidate="TemplateNameTxt" ErrorMessage="请输入模板名称" /></td></tr>
<tr><td>页面：</td><td><asp:DropDownList ID="TemplateSortDrop" runat="server">
<asp:ListItem Value="">选择页面</asp:ListItem>
<asp:ListItem Value="index">首页</asp:ListItem>
<asp:ListItem Value="newslist">新闻分类页</asp:ListItem>
<asp:ListItem Value="shownews">新闻显示页</asp:ListItem>
<asp:ListItem Value="showtopic">专题显示页</asp:ListItem>
</asp:DropDownList></td></tr>
<tr><td>模板文件：</td><td><asp:TextBox ID="FileUrlTxt" runat="server" /><asp:RequiredFieldValidator ID="FileUrlValR" runat="server" ControlToValidate="FileUrlTxt" ErrorMessage="请输入模板文件" /></td></tr>
<tr><td>预览图片：</td><td><asp:TextBox ID="PicUrlTxt" runat="server" /></td></tr>
<tr><td>默认模板：</td><td><asp:CheckBox ID="DefaultChk" runat="server" /></td></tr>
<tr><td></td><td><asp:Button ID="TemplateAddBtn" runat="server" Text="添加" OnClick="TemplateAddBtn_Click" /></td></tr>
</table>
</form>
</body>
</html>
