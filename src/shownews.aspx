<%@ Page Language="C#" Inherits="DaldeZo.Pages.TempTrans" %>
<% Trans(TemplateType.ShowNews); %>
