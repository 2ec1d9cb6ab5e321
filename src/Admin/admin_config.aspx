<%@ Page Language="C#" AutoEventWireup="true" Inherits="DaldeZo.Admin.Config" %>
<html>
<head runat="server"><title></title></head>
<body>
<form id="ConfigForm" runat="server">
<table>
<tr><td>站点名称：</td><td><asp:TextBox ID="SiteNameTxt" runat="server" /></td></tr>
<tr><td>站点地址：</td><td><asp:TextBox ID="NewsUrlTxt" runat="server" /></td></tr>
<tr><td>LOGO：</td><td><asp:TextBox ID="LogoTxt" runat="server" /></td></tr>
<tr><td>BANNER：</td><td><asp:TextBox ID="BannerTxt" runat="server" /></td></tr>
<tr><td>关键字：</td><td><asp:TextBox ID="KeyWordsTxt" runat="server" /></td></tr>
<tr><td>站长：</td><td><asp:TextBox ID="MasterNameTxt" runat="server" /></td></tr>
<tr><td>站长Email：</td><td><asp:TextBox ID="MasterEmailTxt" runat="server" /></td></tr>
<tr><td>皮肤：</td><td><asp:DropDownList ID="SkinDrop" runat="server" /></td></tr>
<tr><td>首页模板：</td><td><asp:DropDownList ID="IndexTempDrop" runat="server" /></td></tr>
<tr><td>栏目页模板：</td><td><asp:DropDownList ID="ClassTempDrop" runat="server" /></td></tr>
<tr><td>新闻页模板：</td><td><asp:DropDownList ID="NewsTempDrop" runat="server" /></td></tr>
<tr><td>专题页模板：</td><td><asp:DropDownList ID="TopicTempDrop" runat="server" /></td></tr>
<tr><td>URL重写：</td><td><asp:CheckBox ID="RewriterChk" runat="server" /> 扩展名：<asp:DropDownList ID="UrlRewriteExtDrop" runat="server">
<asp:ListItem Value="aspx">aspx</asp:ListItem>
<asp:ListItem Value="html">html</asp:ListItem>
<asp:ListItem Value="htm">htm</asp:ListItem>
</asp:DropDownList></td></tr>
<tr><td>生成静态页面：</td><td><asp:CheckBox ID="CreateHtmlChk" runat="server" /></td></tr>
<tr><td>首页平滑过渡：</td><td><asp:CheckBox ID="TransitionChk" runat="server" /></td></tr>
<tr><td>防刷新：</td><td><asp:CheckBox ID="RefreshChk" runat="server" /></td></tr>
<tr><td>会员注册：</td><td><asp:CheckBox ID="MemberRegChk" runat="server" /></td></tr>
<tr><td>会员登录：</td><td><asp:CheckBox ID="MemberLoginChk" runat="server" /></td></tr>
<tr><td>站点统计：</td><td><asp:CheckBox ID="StatisticChk" runat="server" /></td></tr>
<tr><td>备份统计数据：</td><td><asp:CheckBox ID="BackupDataChk" runat="server" /></td></tr>
<tr><td>前台录入新闻：</td><td><asp:CheckBox ID="AddNewsChk" runat="server" /> 需要审核：<asp:CheckBox ID="PassedChk" runat="server" /></td></tr>
<tr><td>简繁转换：</td><td><asp:CheckBox ID="CnCodeChk" runat="server" /></td></tr>
<tr><td>显示运行信息：</td><td><asp:CheckBox ID="ShowRunInfoChk" runat="server" /></td></tr>
<tr><td>水印图片：</td><td><asp:TextBox ID="ImageMarkTxt" runat="server" /></td></tr>
<tr><td>水印位置：</td><td><asp:DropDownList ID="MarkLocusDrop" runat="server">
<asp:ListItem>左上</asp:ListItem>
<asp:ListItem>左下</asp:ListItem>
<asp:ListItem>右上</asp:ListItem>
<asp:ListItem>右下</asp:ListItem>
<asp:ListItem>居中</asp:ListItem>
</asp:DropDownList></td></tr>
<tr><td>首页最新新闻数：</td><td><asp:RadioButtonList ID="NewsListNumRadl" runat="server" RepeatDirection="Horizontal" RepeatLayout="Flow">
<asp:ListItem>10</asp:ListItem>
<asp:ListItem>15</asp:ListItem>
<asp:ListItem>20</asp:ListItem>
</asp:RadioButtonList></td></tr>
<tr><td>首页头条图片数：</td><td><asp:TextBox ID="TopImgNumTxt" runat="server" Columns="3" /><asp:RegularExpressionValidator ID="TopImgNumValRE" runat="server" ControlToValidate="TopImgNumTxt" ValidationExpression="[1-9]\d?" ErrorMessage="请输入1-99的数字" /></td></tr>
<tr><td>首页头条新闻数：</td><td><asp:TextBox ID="TopNewsNumTxt" runat="server" Columns="3" /><asp:RegularExpressionValidator ID="TopNewsNumValRE" runat="server" ControlToValidate="TopNewsNumTxt" ValidationExpression="[1-9]\d?" ErrorMessage="请输入1-99的数字" /></td></tr>
<tr><td>首页图片新闻数：</td><td><asp:TextBox ID="ImgNewsNumTxt" runat="server" Columns="3" /><asp:RegularExpressionValidator ID="ImgNewsNumValRE" runat="server" ControlToValidate="ImgNewsNumTxt" ValidationExpression="[1-9]\d?" ErrorMessage="请输入1-99的数字" /></td></tr>
<tr><td>相关新闻数：</td><td><asp:TextBox ID="NewsNumTxt" runat="server" Columns="3" /><asp:RegularExpressionValidator ID="NewsNumValRE" runat="server" ControlToValidate="NewsNumTxt" ValidationExpression="[1-9]\d?" ErrorMessage="请输入1-99的数字" /></td></tr>
<tr><td>SMTP服务器：</td><td><asp:TextBox ID="SmtpServerTxt" runat="server" /></td></tr>
<tr><td>SMTP用户名：</td><td><asp:TextBox ID="SmtpNameTxt" runat="server" /></td></tr>
<tr><td>SMTP密码：</td><td><asp:TextBox ID="SmtpPassTxt" runat="server" TextMode="Password" /></td></tr>
<tr><td>页头广告：</td><td><FTB:FreeTextBox ID="HeadCodeTxt" runat="server" /></td></tr>
<tr><td>页脚广告：</td><td><FTB:FreeTextBox ID="FootCodeTxt" runat="server" /></td></tr>
<tr><td>版权信息：</td><td><FTB:FreeTextBox ID="CopyRightTxt" runat="server" /></td></tr>
<tr><td>关于本站：</td><td><FTB:FreeTextBox ID="AboutTxt" runat="server" /></td></tr>
<tr><td></td><td><asp:Button ID="ConfigBtn" runat="server" Text="保存设置" OnClick="ConfigBtn_Click" /></td></tr>
</table>
</form>
</body>
</html>
