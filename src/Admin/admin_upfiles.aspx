<%@ Page Language="C#" AutoEventWireup="true" Inherits="DaldeZo.Admin.UpFiles" %>
<html>
<head runat="server"><title></title></head>
<body>
<form id="TableForm" runat="server">
<asp:DataGrid ID="FilesGrid" runat="server" OnItemDataBound="FilesGrid_ItemDataBound">
<Columns>
<asp:TemplateColumn HeaderText="选择"><ItemTemplate><asp:CheckBox ID="FileChk" runat="server" /></ItemTemplate></asp:TemplateColumn>
<asp:TemplateColumn HeaderText="文件名"><ItemTemplate><a href="../UpLoad/<%# Eval("FileName") %>" target="_blank"><%# Eval("FileName") %></a></ItemTemplate></asp:TemplateColumn>
<asp:BoundColumn DataField="FileLength" HeaderText="大小(KB)" />
<asp:BoundColumn DataField="AddDate" HeaderText="上传时间" />
<asp:BoundColumn DataField="LastTime" HeaderText="最后访问" />
</Columns>
</asp:DataGrid>
<p><input type="checkbox" onclick="CheckAll(this)" />全选 <asp:Button ID="DeleteBtn" runat="server" Text="删除选中的文件" OnClick="DeleteBtn_Click" /></p>
<p><%= NextPrev %> <%= Pagination %></p>
</form>
</body>
</html>
