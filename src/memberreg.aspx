<%@ Page Language="C#" AutoEventWireup="true" Inherits="DaldeZo.Pages.MemberReg" %>
<%@ Register TagPrefix="uc" TagName="NavigateList" Src="~/Controls/NavigateList.ascx" %>
<%@ Register TagPrefix="uc" TagName="CopyRight" Src="~/Controls/CopyRight.ascx" %>
<html>
<head runat="server"><title></title></head>
<body>
<uc:NavigateList ID="UC_NavigateList" runat="server" />
<table id="AgreeTbl" runat="server">
<tr><td><strong>会员注册协议</strong></td></tr>
<tr><td>注册会员须遵守国家法律法规，不得发布违法、虚假或侵权的内容；会员对自己发布的内容负责，本站有权删除违反本协议的内容并冻结其帐号。</td></tr>
<tr><td><a href="memberreg.aspx?agree=yes">同意</a> <a href="index.aspx">不同意</a></td></tr>
</table>
<form id="RegForm" runat="server">
<table>
<tr><td>会员名：</td><td><asp:TextBox ID="MemberNameTxt" runat="server" /><asp:RequiredFieldValidator ID="MemberNameValR" runat="server" ControlToValidate="MemberNameTxt" ErrorMessage="请输入会员名" /><asp:RegularExpressionValidator ID="MemberNameValRE" runat="server" ControlToValidate="MemberNameTxt" ErrorMessage="会员名至少5个字符，且不能以数字开头" /></td></tr>
<tr><td>密　码：</td><td><asp:TextBox ID="MemberPassTxt" runat="server" TextMode="Password" /><asp:RequiredFieldValidator ID="MemberPassValR" runat="server" ControlToValidate="MemberPassTxt" ErrorMessage="请输入密码" /></td></tr>
<tr><td>确认密码：</td><td><asp:TextBox ID="ReMemberPassTxt" runat="server" TextMode="Password" /><asp:RequiredFieldValidator ID="ReMemberPassValR" runat="server" ControlToValidate="ReMemberPassTxt" ErrorMessage="请再次输入密码" /><asp:CompareValidator ID="MemberPassValC" runat="server" ControlToValidate="ReMemberPassTxt" ControlToCompare="MemberPassTxt" ErrorMessage="两次输入的密码不一致" /></td></tr>
<tr><td>Email：</td><td><asp:TextBox ID="EmailTxt" runat="server" /><asp:CheckBox ID="HideEmailChk" runat="server" Text="保密" /><asp:RequiredFieldValidator ID="EmailValR" runat="server" ControlToValidate="EmailTxt" ErrorMessage="请输入Email" /><asp:RegularExpressionValidator ID="EmailValRE" runat="server" ControlToValidate="EmailTxt" ErrorMessage="Email格式不正确" /></td></tr>
<tr><td>密码提示问题：</td><td><asp:TextBox ID="QuestionTxt" runat="server" /><asp:RequiredFieldValidator ID="QuestionValR" runat="server" ControlToValidate="QuestionTxt" ErrorMessage="请输入密码提示问题" /></td></tr>
<tr><td>问题答案：</td><td><asp:TextBox ID="AnswerTxt" runat="server" /><asp:RequiredFieldValidator ID="AnswerValR" runat="server" ControlToValidate="AnswerTxt" ErrorMessage="请输入问题答案" /></td></tr>
<tr><td>QQ：</td><td><asp:TextBox ID="QQTxt" runat="server" /><asp:RegularExpressionValidator ID="QQValRE" runat="server" ControlToValidate="QQTxt" ErrorMessage="QQ号码只能是数字" /></td></tr>
<tr><td>ICQ：</td><td><asp:TextBox ID="IcqTxt" runat="server" /><asp:RegularExpressionValidator ID="IcqValRE" runat="server" ControlToValidate="IcqTxt" ErrorMessage="ICQ号码只能是数字" /></td></tr>
<tr><td>MSN：</td><td><asp:TextBox ID="MsnTxt" runat="server" /><asp:RegularExpressionValidator ID="MsnValRE" runat="server" ControlToValidate="MsnTxt" ErrorMessage="MSN格式不正确" /></td></tr>
<tr><td>真实姓名：</td><td><asp:TextBox ID="RealNameTxt" runat="server" /></td></tr>
<tr><td>性　别：</td><td><asp:RadioButtonList ID="SexRadl" runat="server" RepeatDirection="Horizontal" RepeatLayout="Flow">
<asp:ListItem Value="False">女</asp:ListItem>
<asp:ListItem Value="True">男</asp:ListItem>
</asp:RadioButtonList></td></tr>
<tr><td>生　日：</td><td><asp:TextBox ID="BirthdayTxt" runat="server" /><asp:CheckBox ID="BirthdayChk" runat="server" Text="保密" /></td></tr>
<tr><td>照片地址：</td><td><asp:TextBox ID="PhotoTxt" runat="server" /></td></tr>
<tr><td>血　型：</td><td><asp:DropDownList ID="BloodTypeDrop" runat="server">
<asp:ListItem Value="">保密</asp:ListItem>
<asp:ListItem>A</asp:ListItem>
<asp:ListItem>B</asp:ListItem>
<asp:ListItem>AB</asp:ListItem>
<asp:ListItem>O</asp:ListItem>
</asp:DropDownList></td></tr>
<tr><td>国　家：</td><td><asp:TextBox ID="CountryTxt" runat="server" /></td></tr>
<tr><td>省　份：</td><td><asp:TextBox ID="ProvinceTxt" runat="server" /></td></tr>
<tr><td>城　市：</td><td><asp:TextBox ID="CityTxt" runat="server" /></td></tr>
<tr><td>电　话：</td><td><asp:TextBox ID="PhoneTxt" runat="server" /></td></tr>
<tr><td>地　址：</td><td><asp:TextBox ID="AddressTxt" runat="server" /></td></tr>
<tr><td>邮　编：</td><td><asp:TextBox ID="PostcodeTxt" runat="server" /><asp:RegularExpressionValidator ID="PostcodeValRE" runat="server" ControlToValidate="PostcodeTxt" ErrorMessage="邮编只能是数字" /></td></tr>
<tr><td>职　业：</td><td><asp:DropDownList ID="JobDrop" runat="server">
<asp:ListItem>保密</asp:ListItem>
<asp:ListItem>学生</asp:ListItem>
<asp:ListItem>教师</asp:ListItem>
<asp:ListItem>公司职员</asp:ListItem>
<asp:ListItem>技术人员</asp:ListItem>
<asp:ListItem>公务员</asp:ListItem>
<asp:ListItem>自由职业</asp:ListItem>
<asp:ListItem>其他</asp:ListItem>
</asp:DropDownList></td></tr>
<tr><td>学　历：</td><td><asp:DropDownList ID="EduDrop" runat="server">
<asp:ListItem>保密</asp:ListItem>
<asp:ListItem>初中</asp:ListItem>
<asp:ListItem>高中</asp:ListItem>
<asp:ListItem>大专</asp:ListItem>
<asp:ListItem>本科</asp:ListItem>
<asp:ListItem>硕士</asp:ListItem>
<asp:ListItem>博士</asp:ListItem>
</asp:DropDownList></td></tr>
<tr><td>毕业学校：</td><td><asp:TextBox ID="SchoolTxt" runat="server" /></td></tr>
<tr><td>个人简介：</td><td><asp:TextBox ID="IntroductionTxt" runat="server" TextMode="MultiLine" Rows="4" Columns="40" /></td></tr>
<tr><td></td><td><asp:Button ID="RegBtn" runat="server" Text="注册" OnClick="RegBtn_Click" /></td></tr>
</table>
</form>
<uc:CopyRight ID="UC_CopyRight" runat="server" />
</body>
</html>
