<%@ Page Language="C#" AutoEventWireup="true" Inherits="DaldeZo.Admin.ClassEdit" %>
<html>
<head runat="server"><title></title></head>
<body>
<form id="ClassEditForm" runat="server">
<table>
<tr><td>上级分类：</td><td><asp:DropDownList ID="aClassDrop" runat="server"><asp:ListItem Value="0">一级分类</asp:ListItem></asp:DropDownList></td></tr>
<tr><td>分类名称：</td><td><asp:TextBox ID="ClassNameTxt" runat="server" /><asp:RequiredFieldValidator ID="ClassNameValR" runat="server" ControlToValidate="ClassNameTxt" ErrorMessage="请输入分类名称" /></td></tr>
<tr><td>属性：</td><td><asp:CheckBox ID="OnNavChk" runat="server" Text="显示在导航栏" /> <asp:CheckBox ID="OnClassChk" runat="server" Text="显示在分类列表" /> <asp:CheckBox ID="AddNews" runat="server" Text="禁止添加新闻" /> <asp:CheckBox ID="ImgClass" runat="server" Text="图片分类" /> <asp:CheckBox ID="ShowPicChk" runat="server" Text="显示分类图片" /></td></tr>
<tr><td>分类图片：</td><td><asp:TextBox ID="ClassPicTxt" runat="server" /></td></tr>
<tr><td>链接地址：</td><td><asp:TextBox ID="LinkUrlTxt" runat="server" /></td></tr>
<tr><td>分类说明：</td><td><asp:TextBox ID="ClassSummaryTxt" runat="server" TextMode="MultiLine" Rows="4" Columns="60" /></td></tr>
<tr><td>皮肤：</td><td><asp:DropDownList ID="SkinDrop" runat="server" /> <asp:CheckBox ID="ChildStyleChk" runat="server" Text="应用到下级分类" /></td></tr>
<tr><td>分类页模板：</td><td><asp:DropDownList ID="ClassTempDrop" runat="server" /> <asp:CheckBox ID="ChildClassTempChk" runat="server" Text="应用到下级分类" /></td></tr>
<tr><td>新闻页模板：</td><td><asp:DropDownList ID="NewsTempDrop" runat="server" /> <asp:CheckBox ID="ChildNewsTempChk" runat="server" Text="应用到下级分类" /></td></tr>
<tr><td>头部代码：</td><td><FTB:FreeTextBox ID="HeadCodeTxt" runat="server" /></td></tr>
<tr><td>底部代码：</td><td><FTB:FreeTextBox ID="FootCodeTxt" runat="server" /> <asp:CheckBox ID="ChildCodeChk" runat="server" Text="应用到下级分类" /></td></tr>
<tr><td></td><td><asp:Button ID="ClassEditBtn" runat="server" Text="修改" OnClick="ClassEditBtn_Click" /></td></tr>
</table>
</form>
</body>
</html>
