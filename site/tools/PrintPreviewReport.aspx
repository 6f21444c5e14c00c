<%@ Page Language="C#" AutoEventWireup="false" Inherits="mivilio.CRM.Web.tools.PrintPreviewReportPage" %>
<%@ Register TagPrefix="grid" Namespace="mivilio.CRM.Web.ServerControls" Assembly="mivilio.CRM.Web" %>
<!DOCTYPE html>
<html>
<head>
	<title>mivilio CRM - Print preview</title>
</head>
<body>
	<form id="frmData" runat="server">
		<asp:Image id="_imgLogo" runat="server" AlternateText="mivilio CRM" />
		<a id="_print" runat="server" href="javascript:window.print();"></a>
		<h2><asp:Label id="_lblTitle" runat="server" /></h2>
		<asp:Label id="_lblPrintInfo" runat="server" />
		<asp:Table id="_tblParam" runat="server" Visible="false" CellSpacing="0" CellPadding="4" />
		<grid:CRMWebGrid id="_dgBO" runat="server" IsPrintMode="true" />
	</form>
</body>
</html>
