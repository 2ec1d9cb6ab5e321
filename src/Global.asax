<%@ Application Inherits="DaldeZo.Global" Language="C#" %>
