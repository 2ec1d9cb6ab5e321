<%@ Page Language="C#" AutoEventWireup="true" Inherits="DaldeZo.Admin.VerifyImg" %>
