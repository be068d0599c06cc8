<%@ Application Inherits="mitevia.web.Global" Language="C#" %>
