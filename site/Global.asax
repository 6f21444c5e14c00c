<%@ Application Inherits="mivilio.CRM.Web.Global" Language="C#" %>
