<%@ Page Language="C#" AutoEventWireup="true" Inherits="DaldeZo.Admin.ArticleEdit" %>
<html>
<head runat="server"><title></title></head>
<body>
<form id="ArticleForm" runat="server">
<table>
<tr><td>分类：</td><td><asp:DropDownList ID="aClassDrop" runat="server" /><asp:RegularExpressionValidator ID="aClassValRE" runat="server" ControlToValidate="aClassDrop" ErrorMessage="请选择可以添加新闻的分类" /></td></tr>
<tr><td>标题：</td><td><asp:TextBox ID="TitleTxt" runat="server" Columns="60" /><asp:RequiredFieldValidator ID="TitleValR" runat="server" ControlToValidate="TitleTxt" ErrorMessage="请输入标题" /></td></tr>
<tr><td>分页：</td><td><asp:DropDownList ID="PageDrop" runat="server" OnSelectedIndexChanged="PageDrop_SelectedIndexChanged"><asp:ListItem>第1页</asp:ListItem></asp:DropDownList> <asp:Button ID="PageAdd" runat="server" Text="增加分页" OnClick="PageAdd_Click" /> <asp:Button ID="PageDel" runat="server" Text="删除本页" OnClick="PageDel_Click" /></td></tr>
<tr><td>分页标题：</td><td><asp:TextBox ID="PageTxt" runat="server" Columns="60" /><asp:RequiredFieldValidator ID="PageValR" runat="server" ControlToValidate="PageTxt" ErrorMessage="请输入分页标题" /></td></tr>
<tr><td>分页内容：</td><td><FTB:FreeTextBox ID="PageContent" runat="server" /><asp:RequiredFieldValidator ID="PageContentValR" runat="server" ControlToValidate="PageContent" ErrorMessage="请输入分页内容" /></td></tr>
<tr><td>摘要：</td><td><asp:TextBox ID="SummaryTxt" runat="server" TextMode="MultiLine" Rows="4" Columns="60" /><asp:RequiredFieldValidator ID="SummaryValR" runat="server" ControlToValidate="SummaryTxt" ErrorMessage="请输入摘要" /></td></tr>
<tr><td>关键字：</td><td><asp:TextBox ID="NkeyTxt" runat="server" /><asp:RegularExpressionValidator ID="NkeyValRE" runat="server" ControlToValidate="NkeyTxt" ErrorMessage="关键字不能以数字开头" /></td></tr>
<tr><td>专题：</td><td><asp:DropDownList ID="TopicDrop" runat="server" /></td></tr>
<tr><td>属性：</td><td><asp:CheckBox ID="PassedChk" runat="server" Text="通过审核" /> <asp:CheckBox ID="IndexTopChk" runat="server" Text="首页固顶" /> <asp:CheckBox ID="SortTopChk" runat="server" Text="分类固顶" /> <asp:CheckBox ID="HeadLineChk" runat="server" Text="头条" /> <asp:CheckBox ID="HighLightChk" runat="server" Text="醒目" /> <asp:CheckBox ID="ImgNewsChk" runat="server" Text="图片新闻" /> <asp:CheckBox ID="ReMarkChk" runat="server" Text="允许评论" /> <asp:CheckBox ID="MemberNewsChk" runat="server" Text="会员新闻" /> <asp:CheckBox ID="VipNewsChk" runat="server" Text="VIP新闻" /></td></tr>
<tr><td>标题图片：</td><td><asp:TextBox ID="TitleImgTxt" runat="server" Columns="60" /></td></tr>
<tr><td>来源：</td><td><asp:TextBox ID="SourceTxt" runat="server" /> 网址：<asp:TextBox ID="SourceUrlTxt" runat="server" /></td></tr>
<tr><td>作者：</td><td><asp:TextBox ID="AuthorTxt" runat="server" /> Email：<asp:TextBox ID="AuthorEmailTxt" runat="server" /></td></tr>
<tr><td></td><td><asp:Button ID="ArticleBtn" runat="server" Text="修改" OnClick="ArticleBtn_Click" /></td></tr>
</table>
</form>
</body>
</html>
