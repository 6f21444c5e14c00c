<%@ Page Language="C#" AutoEventWireup="false" EnableEventValidation="false" Inherits="mivilio.CRM.Web.CampaignsPage" %>
<%@ Register TagPrefix="crm" Namespace="mivilio.CRM.Web.UI.Controls" Assembly="mivilio.CRM.Web" %>
<%@ Register TagPrefix="sc" Namespace="mivilio.CRM.Web.ServerControls" Assembly="mivilio.CRM.Web" %>
<%@ Register TagPrefix="uc" TagName="Header" Src="~/controls/Header.ascx" %>
<%@ Register TagPrefix="uc" TagName="UserInfo" Src="~/controls/UserInfo.ascx" %>
<%@ Register TagPrefix="uc" TagName="NavigationTabs" Src="~/controls/NavigationTabs.ascx" %>
<%@ Register TagPrefix="uc" TagName="Footer" Src="~/controls/Footer.ascx" %>
<%@ Register TagPrefix="uc" TagName="UserViews" Src="~/controls/UserViews.ascx" %>
<%@ Register TagPrefix="uc" TagName="CampaignQuickCreate" Src="~/controls/CampaignQuickCreate.ascx" %>
<!DOCTYPE html>
<html>
<head>
	<title>mivilio CRM - Campaigns</title>
</head>
<body>
	<form id="frmData" runat="server">
		<uc:Header id="_header" runat="server" />
		<uc:UserInfo id="_userInfo" runat="server" />
		<uc:NavigationTabs id="_navTabs" runat="server" />
		<table width="100%" cellspacing="0" cellpadding="4">
			<tr valign="top">
				<td>
					<h2><asp:Label id="_lblViewCampaigns" runat="server" Translate="true" Text="Campaigns" /></h2>
					<crm:Error id="_errControl" runat="server" />
					<uc:UserViews id="_reports" runat="server" />
					<sc:CRMWebGrid id="_dgCampaigns" runat="server" AllowPaging="true" PageSize="25" ShowDeleteMenu="true" ShowExportMenu="true" />
				</td>
				<td width="240">
					<uc:CampaignQuickCreate id="quickCampaign" runat="server" />
				</td>
			</tr>
		</table>
		<uc:Footer id="_footer" runat="server" />
	</form>
</body>
</html>
