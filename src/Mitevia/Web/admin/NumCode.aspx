<%@ Page Language="C#" AutoEventWireup="true" Inherits="Mitevia.Web.admin.NumCode" %>
