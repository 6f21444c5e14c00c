<%@ Page Language="C#" AutoEventWireup="false" Inherits="mivilio.CRM.Web.MetaDataPage" %>
<%@ Register TagPrefix="uc" TagName="Header" Src="~/controls/Header.ascx" %>
<%@ Register TagPrefix="uc" TagName="UserInfo" Src="~/controls/UserInfo.ascx" %>
<%@ Register TagPrefix="uc" TagName="NavigationTabs" Src="~/controls/NavigationTabs.ascx" %>
<%@ Register TagPrefix="uc" TagName="AdminToolbox" Src="~/controls/AdminToolbox.ascx" %>
<%@ Register TagPrefix="uc" TagName="Footer" Src="~/controls/Footer.ascx" %>
<!DOCTYPE html>
<html>
<head>
	<title>mivilio CRM - Fields</title>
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
		<h2><asp:Image id="_imgBO" runat="server" AlternateText="" />&nbsp;<asp:Label id="_lblBOType" runat="server" /></h2>
		<asp:Label id="_lblBOFields" runat="server" />
		<h3><asp:Label id="_lblStaticProperties" runat="server" Translate="true" Text="Standard Fields" /></h3>
		<asp:DataGrid id="_dgStaticProperties" runat="server" AutoGenerateColumns="false" CellPadding="3">
			<Columns>
				<asp:TemplateColumn>
					<ItemTemplate>
						<asp:HyperLink id="_hlkEdit" runat="server" Text="Edit" />
						<asp:ImageButton id="_ibtDel" runat="server" AlternateText="Delete" OnCommand="DeleteItem_Command" CausesValidation="false" />
					</ItemTemplate>
				</asp:TemplateColumn>
				<asp:TemplateColumn>
					<ItemTemplate><asp:Label id="_lblName" runat="server" /></ItemTemplate>
				</asp:TemplateColumn>
				<asp:TemplateColumn>
					<ItemTemplate><asp:Label id="_lblType" runat="server" /></ItemTemplate>
				</asp:TemplateColumn>
			</Columns>
		</asp:DataGrid>
		<h3><asp:Label id="_lblDynamicProperties" runat="server" Translate="true" Text="Custom Fields" /></h3>
		<asp:Button id="_btnNew" runat="server" Translate="true" Text="New Field" CssClass="button" CausesValidation="false" />
		<asp:Label id="_lblNoDynamicItems" runat="server" Visible="false" />
		<asp:DataGrid id="_dgDynamicProperties" runat="server" AutoGenerateColumns="false" CellPadding="3">
			<Columns>
				<asp:TemplateColumn>
					<ItemTemplate>
						<asp:HyperLink id="_hlkDynamicEdit" runat="server" Text="Edit" />
						<asp:ImageButton id="_ibtDynamicDel" runat="server" AlternateText="Delete" OnCommand="DeleteItem_Command" CausesValidation="false" />
					</ItemTemplate>
				</asp:TemplateColumn>
				<asp:TemplateColumn>
					<ItemTemplate><asp:Label id="_lblDynamicName" runat="server" /></ItemTemplate>
				</asp:TemplateColumn>
				<asp:TemplateColumn>
					<ItemTemplate><asp:Label id="_lblDynamicType" runat="server" /></ItemTemplate>
				</asp:TemplateColumn>
			</Columns>
		</asp:DataGrid>
				</td>
			</tr>
		</table>
		<uc:Footer id="_footer" runat="server" />
	</form>
</body>
</html>
