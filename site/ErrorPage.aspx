<%@ Page Language="C#" AutoEventWireup="false" Inherits="mivilio.CRM.Web.UI.ErrorPage" %>
<%@ Register TagPrefix="crm" Namespace="mivilio.CRM.Web.UI.Controls" Assembly="mivilio.CRM.Web" %>
<!DOCTYPE html>
<html>
<head>
	<title>mivilio CRM - Error</title>
</head>
<body>
	<form id="frmData" runat="server">
		<h2><asp:Label id="_lblError" runat="server" Translate="true" Text="An error occurred" /></h2>
		<crm:Error id="_errControl" runat="server" />
		<p><a href="default.aspx">Home</a></p>
	</form>
</body>
</html>
