<%@ Page Language="C#" AutoEventWireup="true" Inherits="DaldeZo.Utility.UpFiles" %>
<%@ Register TagPrefix="uc" TagName="CopyRight" Src="~/Controls/CopyRight.ascx" %>
<html>
<head runat="server"><title></title></head>
<body>
<form id="UpFileForm" runat="server">
<p>选择文件（gif、jpg、jpeg、png、swf、rar、zip）：<br />
<asp:FileUpload ID="FileUpld" runat="server" /><asp:RequiredFieldValidator ID="UploadFieldValR" runat="server" ControlToValidate="FileUpld" ErrorMessage="请选择文件" /><asp:RegularExpressionValidator ID="UploadValRE" runat="server" ControlToValidate="FileUpld" ErrorMessage="请输入正确的文件路径" /><br />
<asp:CheckBox ID="SmallImageChk" runat="server" Text="生成缩略图" />
<asp:Button ID="UploadBtn" runat="server" Text="上传" OnClick="UploadBtn_Click" /></p>
</form>
<table id="UploadedTbl" runat="server">
<tr><td>文件已上传，地址：<input id="CopyTxt" runat="server" type="text" size="40" /> <input type="button" value="复制" onclick="CopyText('CopyTxt')" /></td></tr>
</table>
<uc:CopyRight ID="UC_CopyRight" runat="server" />
</body>
</html>
