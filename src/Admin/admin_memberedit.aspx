<%@ Page Language="C#" AutoEventWireup="true" Inherits="DaldeZo.Admin.MemberEdit" %>
<html>
<head runat="server"><title></title></head>
<body>
<form id="MemberEditForm" runat="server">
<table>
<tr><td>会员名：</td><td><asp:TextBox ID="MemberNameTxt" runat="server" /><asp:RequiredFieldValidator ID="MemberNameValR" runat="server" ControlToValidate="MemberNameTxt" ErrorMessage="请输入会员名" Display="Dynamic" /><asp:RegularExpressionValidator ID="MemberNameValRE" runat="server" ControlToValidate="MemberNameTxt" ErrorMessage="会员名至少5个字符，且不能以数字开头" Display="Dynamic" /></td></tr>
<tr><td>会员组：</td><td><asp:DropDownList ID="GroupDrop" runat="server"><asp:ListItem Value="0">普通会员</asp:ListItem></asp:DropDownList></td></tr>
<tr><td>新密码：</td><td><asp:TextBox ID="MemberPassTxt" runat="server" TextMode="Password" /> 不修改请留空</td></tr>
<tr><td>确认密码：</td><td><asp:TextBox ID="ReMemberPassTxt" runat="server" TextMode="Password" /><asp:CompareValidator ID="MemberPassValC" runat="server" ControlToValidate="ReMemberPassTxt" ControlToCompare="MemberPassTxt" ErrorMessage="两次输入的密码不一致" Display="Dynamic" /></td></tr>
<tr><td>电子邮件：</td><td><asp:TextBox ID="EmailTxt" runat="server" /> <asp:CheckBox ID="HideEmailChk" runat="server" Text="隐藏" /><asp:RequiredFieldValidator ID="EmailValR" runat="server" ControlToValidate="EmailTxt" ErrorMessage="请输入电子邮件" Display="Dynamic" /><asp:RegularExpressionValidator ID="EmailValRE" runat="server" ControlToValidate="EmailTxt" ErrorMessage="电子邮件格式不正确" Display="Dynamic" /></td></tr>
<tr><td>密码问题：</td><td><asp:TextBox ID="QuestionTxt" runat="server" /><asp:RequiredFieldValidator ID="QuestionValR" runat="server" ControlToValidate="QuestionTxt" ErrorMessage="请输入密码问题" /></td></tr>
<tr><td>问题答案：</td><td><asp:TextBox ID="AnswerTxt" runat="server" /><asp:RequiredFieldValidator ID="AnswerValR" runat="server" ControlToValidate="AnswerTxt" ErrorMessage="请输入问题答案" /></td></tr>
<tr><td>QQ：</td><td><asp:TextBox ID="QQTxt" runat="server" /><asp:RegularExpressionValidator ID="QQValRE" runat="server" ControlToValidate="QQTxt" ErrorMessage="QQ号码只能是数字" /></td></tr>
<tr><td>ICQ：</td><td><asp:TextBox ID="IcqTxt" runat="server" /><asp:RegularExpressionValidator ID="IcqValRE" runat="server" ControlToValidate="IcqTxt" ErrorMessage="ICQ号码只能是数字" /></td></tr>
<tr><td>MSN：</td><td><asp:TextBox ID="MsnTxt" runat="server" /><asp:RegularExpressionValidator ID="MsnValRE" runat="server" ControlToValidate="MsnTxt" ErrorMessage="MSN格式不正确" /></td></tr>
<tr><td>真实姓名：</td><td><asp:TextBox ID="RealNameTxt" runat="server" /></td></tr>
<tr><td>性别：</td><td><asp:RadioButtonList ID="SexRadl" runat="server" RepeatDirection="Horizontal" RepeatLayout="Flow"><asp:ListItem Value="False">女</asp:ListItem><asp:ListItem Value="True">男</asp:ListItem></asp:RadioButtonList></td></tr>
<tr><td>生日：</td><td><asp:TextBox ID="BirthdayTxt" runat="server" /> <asp:CheckBox ID="BirthdayChk" runat="server" Text="保密" /></td></tr>
<tr><td>照片：</td><td><asp:TextBox ID="PhotoTxt" runat="server" /></td></tr>
<tr><td>血型：</td><td><asp:DropDownList ID="BloodTypeDrop" runat="server"><asp:ListItem Value="">保密</asp:ListItem><asp:ListItem>A</asp:ListItem><asp:ListItem>B</asp:ListItem><asp:ListItem>AB</asp:ListItem><asp:ListItem>O</asp:ListItem></asp:DropDownList></td></tr>
<tr><td>国家：</td><td><asp:TextBox ID="CountryTxt" runat="server" /></td></tr>
<tr><td>省份：</td><td><asp:TextBox ID="ProvinceTxt" runat="server" /></td></tr>
<tr><td>城市：</td><td><asp:TextBox ID="CityTxt" runat="server" /></td></tr>
<tr><td>电话：</td><td><asp:TextBox ID="PhoneTxt" runat="server" /></td></tr>
<tr><td>地址：</td><td><asp:TextBox ID="AddressTxt" runat="server" /></td></tr>
<tr><td>邮编：</td><td><asp:TextBox ID="PostcodeTxt" runat="server" /><asp:RegularExpressionValidator ID="PostcodeValRE" runat="server" ControlToValidate="PostcodeTxt" ErrorMessage="邮编只能是数字" /></td></tr>
<tr><td>职业：</td><td><asp:DropDownList ID="JobDrop" runat="server"><asp:ListItem>保密</asp:ListItem><asp:ListItem>学生</asp:ListItem><asp:ListItem>教师</asp:ListItem><asp:ListItem>工程师</asp:ListItem><asp:ListItem>公务员</asp:ListItem><asp:ListItem>企业管理</asp:ListItem><asp:ListItem>自由职业</asp:ListItem><asp:ListItem>其他</asp:ListItem></asp:DropDownList></td></tr>
<tr><td>学历：</td><td><asp:DropDownList ID="EduDrop" runat="server"><asp:ListItem>保密</asp:ListItem><asp:ListItem>初中</asp:ListItem><asp:ListItem>高中</asp:ListItem><asp:ListItem>中专</asp:ListItem><asp:ListItem>大专</asp:ListItem><asp:ListItem>本科</asp:ListItem><asp:ListItem>硕士</asp:ListItem><asp:ListItem>博士</asp:ListItem></asp:DropDownList></td></tr>
<tr><td>毕业学校：</td><td><asp:TextBox ID="SchoolTxt" runat="server" /></td></tr>
<tr><td>个人简介：</td><td><asp:TextBox ID="IntroductionTxt" runat="server" TextMode="MultiLine" Rows="5" Columns="50" /></td></tr>
<tr><td></td><td><asp:Button ID="MemberEditBtn" runat="server" Text="修改" OnClick="MemberEditBtn_Click" /></td></tr>
</table>
</form>
</body>
</html>
