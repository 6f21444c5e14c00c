<%@ Page Language="C#" AutoEventWireup="false" Inherits="mivilio.CRM.Web.LayoutsPage" %>
<%@ Register TagPrefix="rad" Namespace="Telerik.WebControls" Assembly="RadControls" %>
<%@ Register TagPrefix="uc" TagName="Header" Src="~/controls/Header.ascx" %>
<%@ Register TagPrefix="uc" TagName="UserInfo" Src="~/controls/UserInfo.ascx" %>
<%@ Register TagPrefix="uc" TagName="NavigationTabs" Src="~/controls/NavigationTabs.ascx" %>
<%@ Register TagPrefix="uc" TagName="AdminToolbox" Src="~/controls/AdminToolbox.ascx" %>
<%@ Register TagPrefix="uc" TagName="Footer" Src="~/controls/Footer.ascx" %>
<!DOCTYPE html>
<html>
<head>
	<title>mivilio CRM - Page Layouts</title>
</head>
<body>
	<form id="frmData" runat="server">
		<uc:Header id="_header" runat="server" />
		<uc:UserInfo id="_userInfo" runat="server" />
		<uc:NavigationTabs id="_navTabs" runat="server" />
		<table width="100%" cellspacing="0" cellpadding="4">
			<tr valign="top">
				<td width="200"><uc:AdminToolbox id="_adminToolbox" runat="server" /></td>
				<td>
					<h2><asp:Image id="_imgBO" runat="server" AlternateText="" />&nbsp;<asp:Label id="_lblBOType" runat="server" />&nbsp;<asp:Label id="_lblBOLayouts" runat="server" /></h2>
					<asp:Label id="_lblStaticProperties" runat="server" Translate="true" Text="The page layouts of this record type." /><br />
					<asp:Button id="_btnNew" runat="server" Translate="true" Text="New Page Layout" CssClass="button" CausesValidation="false" />
					<rad:RadGrid id="_dgPageLayouts" runat="server" Width="100%">
						<Columns>
							<rad:GridTemplateColumn UniqueName="Name">
								<HeaderTemplate>Name</HeaderTemplate>
								<ItemTemplate><asp:HyperLink id="_hlkEdit" runat="server" Text='<%# Server.HtmlEncode(Convert.ToString(DataBinder.Eval(Container.DataItem, "Name"))) %>' /></ItemTemplate>
							</rad:GridTemplateColumn>
							<rad:GridTemplateColumn UniqueName="LayoutType">
								<HeaderTemplate>Type</HeaderTemplate>
								<ItemTemplate><%# DataBinder.Eval(Container.DataItem, "LayoutType") %></ItemTemplate>
							</rad:GridTemplateColumn>
							<rad:GridTemplateColumn UniqueName="IsDefault">
								<HeaderTemplate>Default</HeaderTemplate>
								<ItemTemplate><%# (bool)DataBinder.Eval(Container.DataItem, "IsDefault") ? "Yes" : "" %></ItemTemplate>
							</rad:GridTemplateColumn>
						</Columns>
					</rad:RadGrid>
				</td>
			</tr>
		</table>
		<uc:Footer id="_footer" runat="server" />
	</form>
</body>
</html>
