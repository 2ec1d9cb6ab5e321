<%@ Page Language="C#" AutoEventWireup="true" Inherits="DaldeZo.Utility.Rss" %>
