<%@ Page Language="C#" AutoEventWireup="false" Inherits="mivilio.CRM.Web.UI.EmailTemplatesPage" %>
<%@ Register TagPrefix="rad" Namespace="Telerik.WebControls" Assembly="RadControls" %>
<%@ Register TagPrefix="uc" TagName="Header" Src="~/controls/Header.ascx" %>
<%@ Register TagPrefix="uc" TagName="UserInfo" Src="~/controls/UserInfo.ascx" %>
<%@ Register TagPrefix="uc" TagName="NavigationTabs" Src="~/controls/NavigationTabs.ascx" %>
<%@ Register TagPrefix="uc" TagName="Footer" Src="~/controls/Footer.ascx" %>
<!DOCTYPE html>
<html>
<head>
	<title>mivilio CRM - E-mail Templates</title>
</head>
<body>
	<form id="frmData" runat="server">
		<uc:Header id="_header" runat="server" />
		<uc:UserInfo id="_userInfo" runat="server" />
		<uc:NavigationTabs id="_navTabs" runat="server" />
		<h2><asp:Label id="_lblEmailTemplate" runat="server" Translate="true" Text="E-mail Templates" /></h2>
		<asp:Button id="_btnNew" runat="server" Translate="true" Text="New Template" CssClass="button" CausesValidation="false" />
		<rad:RadGrid id="_dgEmailTemplates" runat="server" Width="100%">
			<Columns>
				<rad:GridTemplateColumn UniqueName="Action">
					<HeaderTemplate>Action</HeaderTemplate>
					<ItemTemplate>
						<asp:HyperLink id="_hlkEdit" runat="server" Text="Edit" />
						<asp:HyperLink id="_hlkDelete" runat="server" Text="Delete" />
					</ItemTemplate>
				</rad:GridTemplateColumn>
				<rad:GridTemplateColumn UniqueName="Name">
					<HeaderTemplate>Name</HeaderTemplate>
					<ItemTemplate><asp:HyperLink id="_hlkItem" runat="server" /></ItemTemplate>
				</rad:GridTemplateColumn>
				<rad:GridTemplateColumn UniqueName="Description">
					<HeaderTemplate>Description</HeaderTemplate>
					<ItemTemplate><%# Server.HtmlEncode(Convert.ToString(DataBinder.Eval(Container.DataItem, "Description"))) %></ItemTemplate>
				</rad:GridTemplateColumn>
			</Columns>
		</rad:RadGrid>
		<uc:Footer id="_footer" runat="server" />
	</form>
</body>
</html>
