<%@ Page Language="C#" AutoEventWireup="true" Inherits="mitevia.web.open" %>
