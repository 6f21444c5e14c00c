<%@ Page Language="C#" AutoEventWireup="false" EnableEventValidation="false" Inherits="mivilio.CRM.Web.ViewBOsPage" %>
<%@ Register TagPrefix="crm" Namespace="mivilio.CRM.Web.UI.Controls" Assembly="mivilio.CRM.Web" %>
<%@ Register TagPrefix="grid" Namespace="mivilio.CRM.Web.ServerControls" Assembly="mivilio.CRM.Web" %>
<%@ Register TagPrefix="uc" TagName="Header" Src="~/controls/Header.ascx" %>
<%@ Register TagPrefix="uc" TagName="UserInfo" Src="~/controls/UserInfo.ascx" %>
<%@ Register TagPrefix="uc" TagName="NavigationTabs" Src="~/controls/NavigationTabs.ascx" %>
<%@ Register TagPrefix="uc" TagName="Search" Src="~/controls/Search.ascx" %>
<%@ Register TagPrefix="uc" TagName="Toolbox" Src="~/controls/Toolbox.ascx" %>
<%@ Register TagPrefix="uc" TagName="Tools" Src="~/controls/Tools.ascx" %>
<%@ Register TagPrefix="uc" TagName="BOReports" Src="~/controls/BOReports.ascx" %>
<%@ Register TagPrefix="uc" TagName="UserViews" Src="~/controls/UserViews.ascx" %>
<%@ Register TagPrefix="uc" TagName="Footer" Src="~/controls/Footer.ascx" %>
<!DOCTYPE html>
<html>
<head>
	<title>mivilio CRM</title>
</head>
<body>
	<form id="frmData" runat="server">
		<uc:Header id="_header" runat="server" />
		<uc:UserInfo id="_userInfo" runat="server" />
		<uc:NavigationTabs id="_navTabs" runat="server" />
		<table width="100%" cellspacing="0" cellpadding="4">
			<tr valign="top">
				<td width="180">
					<uc:Search id="_search" runat="server" />
					<asp:PlaceHolder id="_quickCreate" runat="server" />
					<uc:Toolbox id="_toolbox" runat="server" />
					<uc:Tools id="_boTools" runat="server" />
					<uc:BOReports id="_boReports" runat="server" />
				</td>
				<td>
					<table width="100%" cellspacing="0" cellpadding="2">
						<tr>
							<td width="1%"><asp:Image id="_imgBO" runat="server" /></td>
							<td><h2><asp:Label id="_lblViewBOs" runat="server" /></h2></td>
						</tr>
					</table>
					<crm:Error id="_errControl" runat="server" />
					<uc:UserViews id="_reports" runat="server" />
					<grid:CRMWebGrid id="_dgBOs" runat="server" />
				</td>
			</tr>
		</table>
		<uc:Footer id="_footer" runat="server" />
	</form>
</body>
</html>
