<%@ Page Language="C#" AutoEventWireup="true" Inherits="DaldeZo.Admin.ClassAdd" %>
<html>
<head runat="server"><title></title></head>
<body>
<form id="ClassAddForm" runat="server">
<table>
<tr><td>上级分类：</td><td><asp:DropDownList ID="ClassDrop" runat="server" /></td></tr>
<tr><td>分类名称：</td><td><asp:TextBox ID="ClassNameTxt" runat="server" /><asp:RequiredFieldValidator ID="ClassNameValR" runat="server" ControlToValidate="ClassNameTxt" ErrorMessage="请输入分类名称" /></td></tr>
<tr><td>属性：</td><td><asp:CheckBox ID="OnNavChk" runat="server" Text="显示在导航栏" Checked="true" /> <asp:CheckBox ID="OnClassChk" runat="server" Text="显示在分类列表" Checked="true" /> <asp:CheckBox ID="AddNews" runat="server" Text="禁止添加新闻" /> <asp:CheckBox ID="ImgClass" runat="server" Text="图片分类" /> <asp:CheckBox ID="ShowPicChk" runat="server" Text="显示分类图片" /> <asp:CheckBox ID="TargetChk" runat="server" Text="新窗口打开" /></td></tr>
<tr><td>分类图片：</td><td><asp:TextBox ID="ClassPicTxt" runat="server" /></td></tr>
<tr><td>链接地址：</td><td><asp:TextBox ID="LinkUrlTxt" runat="server" /></td></tr>
<tr><td>分类说明：</td><td><asp:TextBox ID="ClassSummaryTxt" runat="server" TextMode="MultiLine" Rows="4" Columns="60" /></td></tr>
<tr><td>皮肤：</td><td><asp:DropDownList ID="SkinDrop" runat="server" /> <asp:CheckBox ID="ParentStyleChk" runat="server" Text="继承上级分类" /></td></tr>
<tr><td>分类页模板：</td><td><asp:DropDownList ID="ClassTempDrop" runat="server" /> <asp:CheckBox ID="ParentClassTempChk" runat="server" Text="继承上级分类" /></td></tr>
<tr><td>新闻页模板：</td><td><asp:DropDownList ID="NewsTempDrop" runat="server" /> <asp:CheckBox ID="ParentNewsTempChk" runat="server" Text="继承上级分类" /></td></tr>
<tr><td>头尾代码：</td><td><asp:CheckBox ID="ParentCodeChk" runat="server" Text="继承上级分类" /></td></tr>
</table>
<table id="t_detail" style="display: none">
<tr><td>头部代码：</td><td><FTB:FreeTextBox ID="HeadCodeTxt" runat="server" /></td></tr>
<tr><td>底部代码：</td><td><FTB:FreeTextBox ID="FootCodeTxt" runat="server" /></td></tr>
</table>
<p><asp:Button ID="ClassAddBtn" runat="server" Text="添加" OnClick="ClassAddBtn_Click" /></p>
</form>
</body>
</html>
