<%@ Page Language="C#" AutoEventWireup="false" Inherits="mivilio.CRM.Web.EnumValuesPage" %>
<%@ Register TagPrefix="crm" Namespace="mivilio.CRM.Web.UI.Controls" Assembly="mivilio.CRM.Web" %>
<%@ Register TagPrefix="uc" TagName="Header" Src="~/controls/Header.ascx" %>
<%@ Register TagPrefix="uc" TagName="UserInfo" Src="~/controls/UserInfo.ascx" %>
<%@ Register TagPrefix="uc" TagName="NavigationTabs" Src="~/controls/NavigationTabs.ascx" %>
<%@ Register TagPrefix="uc" TagName="Footer" Src="~/controls/Footer.ascx" %>
<!DOCTYPE html>
<html>
<head>
	<title>mivilio CRM - Value List</title>
</head>
<body>
	<form id="frmData" runat="server">
		<uc:Header id="_header" runat="server" />
		<uc:UserInfo id="_userInfo" runat="server" />
		<uc:NavigationTabs id="_navTabs" runat="server" />
		<h2><asp:Label id="_lblEnumValues" runat="server" Translate="true" Text="Value List" />&nbsp;<asp:Label id="_lblEnumName" runat="server" /></h2>
		<crm:Error id="_errControl" runat="server" />
		<asp:Button id="_btnNew" runat="server" Translate="true" Text="New Values" CssClass="button" CausesValidation="false" />
		<asp:DataGrid id="_dgValues" runat="server" AutoGenerateColumns="false" CellPadding="3">
			<Columns>
				<asp:TemplateColumn>
					<ItemTemplate>
						<asp:HyperLink id="_hlkEdit" runat="server" Text="Edit" />
						<asp:ImageButton id="_ibtDel" runat="server" AlternateText="Delete" OnCommand="DeleteItem_Command" CausesValidation="false" />
					</ItemTemplate>
				</asp:TemplateColumn>
				<asp:TemplateColumn>
					<ItemTemplate><%# Server.HtmlEncode(Convert.ToString(DataBinder.Eval(Container.DataItem, "Name"))) %></ItemTemplate>
				</asp:TemplateColumn>
				<asp:TemplateColumn Visible="false">
					<ItemTemplate><asp:CheckBox id="_chkClosed" runat="server" Enabled="false" /></ItemTemplate>
				</asp:TemplateColumn>
				<asp:TemplateColumn Visible="false">
					<ItemTemplate><asp:CheckBox id="_chkWon" runat="server" Enabled="false" /></ItemTemplate>
				</asp:TemplateColumn>
				<asp:TemplateColumn Visible="false">
					<ItemTemplate><asp:CheckBox id="_chkCompleted" runat="server" Enabled="false" /></ItemTemplate>
				</asp:TemplateColumn>
				<asp:TemplateColumn Visible="false">
					<ItemTemplate><asp:CheckBox id="_chkEmail" runat="server" Enabled="false" /></ItemTemplate>
				</asp:TemplateColumn>
				<asp:TemplateColumn>
					<ItemTemplate><asp:CheckBox id="_chkIsDefault" runat="server" Enabled="false" /></ItemTemplate>
				</asp:TemplateColumn>
				<asp:TemplateColumn>
					<ItemTemplate><asp:Label id="_lblModifiedBy" runat="server" /></ItemTemplate>
				</asp:TemplateColumn>
			</Columns>
		</asp:DataGrid>
		<uc:Footer id="_footer" runat="server" />
	</form>
</body>
</html>
