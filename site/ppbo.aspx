<%@ Page Language="C#" AutoEventWireup="false" Inherits="mivilio.CRM.Web.PrintPreviewBOPage" %>
<%@ Register TagPrefix="uc" TagName="ViewBOControl" Src="~/controls/viewbo.ascx" %>
<!DOCTYPE html>
<html>
<head>
	<title>mivilio CRM - Print preview</title>
</head>
<body>
	<form id="frmData" runat="server">
		<a id="_btnPrint" runat="server" href="javascript:window.print();">Print</a>
		<uc:ViewBOControl id="vbo" runat="server" />
	</form>
</body>
</html>
