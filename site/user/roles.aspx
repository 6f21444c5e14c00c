<%@ Page Language="C#" AutoEventWireup="false" Inherits="mivilio.CRM.Web.RolesPage" %>
<%@ Register TagPrefix="crm" Namespace="mivilio.CRM.Web.UI.Controls" Assembly="mivilio.CRM.Web" %>
<%@ Register TagPrefix="uc" TagName="Header" Src="~/controls/Header.ascx" %>
<%@ Register TagPrefix="uc" TagName="UserInfo" Src="~/controls/UserInfo.ascx" %>
<%@ Register TagPrefix="uc" TagName="NavigationTabs" Src="~/controls/NavigationTabs.ascx" %>
<%@ Register TagPrefix="uc" TagName="Footer" Src="~/controls/Footer.ascx" %>
<!DOCTYPE html>
<html>
<head>
	<title>mivilio CRM - Roles</title>
</head>
<body>
	<form id="frmData" runat="server">
		<uc:Header id="_header" runat="server" />
		<uc:UserInfo id="_userInfo" runat="server" />
		<uc:NavigationTabs id="_navTabs" runat="server" />
		<h2><asp:Label id="_lblRoles" runat="server" Translate="true" Text="Roles" /></h2>
		<crm:Error id="_errControl" runat="server" />
		<asp:Button id="_btnNew" runat="server" Translate="true" Text="New Role" CssClass="button" CausesValidation="false" />
		<asp:DataGrid id="_dgRoles" runat="server" AutoGenerateColumns="false" AllowPaging="true" PageSize="20" Width="100%" CellPadding="3">
			<Columns>
				<asp:TemplateColumn>
					<ItemTemplate>
						<a href='aerole.aspx?id=<%# DataBinder.Eval(Container.DataItem, "UniqueID") %>'>Edit</a>
						<asp:ImageButton id="_ibtDel" runat="server" AlternateText="Delete" OnCommand="DeleteItem_Command" CommandArgument='<%# DataBinder.Eval(Container.DataItem, "UniqueID") %>' Visible='<%# !(bool)DataBinder.Eval(Container.DataItem, "BuiltIn") %>' CausesValidation="false" />
					</ItemTemplate>
				</asp:TemplateColumn>
				<asp:TemplateColumn>
					<ItemTemplate><a href='vrole.aspx?id=<%# DataBinder.Eval(Container.DataItem, "UniqueID") %>'><%# Server.HtmlEncode(Convert.ToString(DataBinder.Eval(Container.DataItem, "Name"))) %></a></ItemTemplate>
				</asp:TemplateColumn>
				<asp:TemplateColumn>
					<ItemTemplate><%# Server.HtmlEncode(Convert.ToString(DataBinder.Eval(Container.DataItem, "Description"))) %></ItemTemplate>
				</asp:TemplateColumn>
			</Columns>
			<PagerStyle Mode="NumericPages" />
		</asp:DataGrid>
		<uc:Footer id="_footer" runat="server" />
	</form>
</body>
</html>
