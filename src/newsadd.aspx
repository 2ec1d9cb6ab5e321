<%@ Page Language="C#" AutoEventWireup="true" Inherits="DaldeZo.Pages.NewsAdd" %>
<%@ Register TagPrefix="uc" TagName="NavigateList" Src="~/Controls/NavigateList.ascx" %>
<%@ Register TagPrefix="uc" TagName="CopyRight" Src="~/Controls/CopyRight.ascx" %>
<html>
<head id="Head1" runat="server"><title></title></head>
<body>
<uc:NavigateList ID="UC_NavigateList" runat="server" />
<form id="ArticleForm" runat="server">
<table>
<tr><td>栏　目：</td><td><asp:DropDownList ID="aClassDrop" runat="server" /><asp:RegularExpressionValidator ID="aClassValRE" runat="server" ControlToValidate="aClassDrop" ErrorMessage="该栏目不能添加新闻" /></td></tr>
<tr><td>专　题：</td><td><asp:DropDownList ID="TopicDrop" runat="server" /></td></tr>
<tr><td>标　题：</td><td><asp:TextBox ID="TitleTxt" runat="server" Columns="50" /><asp:RequiredFieldValidator ID="TitleValR" runat="server" ControlToValidate="TitleTxt" ErrorMessage="请输入标题" /></td></tr>
<tr><td>属　性：</td><td><asp:CheckBox ID="IndexTopChk" runat="server" Text="首页置顶" /> <asp:CheckBox ID="HeadLineChk" runat="server" Text="头条" /> <asp:CheckBox ID="HighLightChk" runat="server" Text="醒目" /> <asp:CheckBox ID="SortTopChk" runat="server" Text="栏目置顶" /> <asp:CheckBox ID="ImgNewsChk" runat="server" Text="图片新闻" /> <asp:CheckBox ID="ReMarkChk" runat="server" Text="允许评论" /></td></tr>
<tr><td>标题图片：</td><td><asp:TextBox ID="TitleImgTxt" runat="server" Columns="50" /> <a href="Utility/upfiles.aspx" target="_blank">上传文件</a></td></tr>
<tr><td>关键字：</td><td><asp:TextBox ID="NkeyTxt" runat="server" /><asp:RegularExpressionValidator ID="NkeyValRE" runat="server" ControlToValidate="NkeyTxt" ErrorMessage="关键字至少2个字符，且不能以数字开头" /></td></tr>
<tr><td>摘　要：</td><td><asp:TextBox ID="SummaryTxt" runat="server" TextMode="MultiLine" Rows="3" Columns="50" /><asp:RequiredFieldValidator ID="SummaryValR" runat="server" ControlToValidate="SummaryTxt" ErrorMessage="请输入摘要" /></td></tr>
<tr><td>来　源：</td><td><asp:TextBox ID="SourceTxt" runat="server" /> 网址：<asp:TextBox ID="SourceUrlTxt" runat="server" /></td></tr>
<tr><td>作　者：</td><td><asp:TextBox ID="AuthorTxt" runat="server" /> Email：<asp:TextBox ID="AuthorEmailTxt" runat="server" /></td></tr>
<tr><td>分　页：</td><td><asp:DropDownList ID="PageDrop" runat="server" AutoPostBack="true" OnSelectedIndexChanged="PageDrop_SelectedIndexChanged">
<asp:ListItem>第1页</asp:ListItem>
</asp:DropDownList> <asp:Button ID="PageAdd" runat="server" Text="增加分页" OnClick="PageAdd_Click" /> <asp:Button ID="PageDel" runat="server" Text="删除本页" CausesValidation="false" OnClick="PageDel_Click" /></td></tr>
<tr><td>分页标题：</td><td><asp:TextBox ID="PageTxt" runat="server" Columns="50" /><asp:RequiredFieldValidator ID="PageValR" runat="server" ControlToValidate="PageTxt" ErrorMessage="请输入分页标题" /></td></tr>
<tr><td>内　容：</td><td><FTB:FreeTextBox ID="PageContent" runat="server" /><asp:RequiredFieldValidator ID="PageContentValR" runat="server" ControlToValidate="PageContent" ErrorMessage="请输入内容" /></td></tr>
<tr><td></td><td><asp:Button ID="ArticleAddBtn" runat="server" Text="提交" OnClick="ArticleAddBtn_Click" /></td></tr>
</table>
</form>
<uc:CopyRight ID="UC_CopyRight" runat="server" />
</body>
</html>
