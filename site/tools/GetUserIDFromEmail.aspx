<%@ Page Language="C#" AutoEventWireup="false" Inherits="mivilio.CRM.Web.tools.GetUserIDFromEmail" %>
