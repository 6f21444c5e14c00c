<%@ Page Language="C#" AutoEventWireup="false" Inherits="mivilio.CRM.Web.PriceListsPage" %>
<%@ Register TagPrefix="crm" Namespace="mivilio.CRM.Web.UI.Controls" Assembly="mivilio.CRM.Web" %>
<%@ Register TagPrefix="uc" TagName="Header" Src="~/controls/Header.ascx" %>
<%@ Register TagPrefix="uc" TagName="UserInfo" Src="~/controls/UserInfo.ascx" %>
<%@ Register TagPrefix="uc" TagName="NavigationTabs" Src="~/controls/NavigationTabs.ascx" %>
<%@ Register TagPrefix="uc" TagName="Footer" Src="~/controls/Footer.ascx" %>
<!DOCTYPE html>
<html>
<head>
	<title>mivilio CRM - Price Lists</title>
</head>
<body>
	<form id="frmData" runat="server">
		<uc:Header id="_header" runat="server" />
		<uc:UserInfo id="_userInfo" runat="server" />
		<uc:NavigationTabs id="_navTabs" runat="server" />
		<h2><asp:Label id="_lblPriceLists" runat="server" Translate="true" Text="Price Lists" /></h2>
		<crm:Error id="_errControl" runat="server" Visible="false" />
		<asp:Button id="_btnCreatePriceList" runat="server" Translate="true" Text="New Price List" CausesValidation="false" />
		<asp:DataGrid id="_dgPriceLists" runat="server" AutoGenerateColumns="false" Width="100%" AllowPaging="true" PageSize="25">
			<Columns>
				<asp:TemplateColumn>
					<ItemTemplate>
						<asp:HyperLink id="_hlkEdit" runat="server" Translate="true" Text="Edit"
							NavigateUrl='<%# "~/addeditpricelist.aspx?id=" + Server.UrlEncode(Convert.ToString(DataBinder.Eval(Container.DataItem, "UniqueID"))) %>' />
						<asp:ImageButton id="_ibtDel" runat="server" AlternateText="Delete" CausesValidation="false"
							CommandArgument='<%# DataBinder.Eval(Container.DataItem, "UniqueID") %>' OnCommand="DeleteItem_Command" />
					</ItemTemplate>
				</asp:TemplateColumn>
				<asp:TemplateColumn>
					<ItemTemplate>
						<asp:HyperLink id="_hlkPriceList" runat="server"
							NavigateUrl='<%# "~/viewpricelist.aspx?id=" + Server.UrlEncode(Convert.ToString(DataBinder.Eval(Container.DataItem, "UniqueID"))) %>'
							Text='<%# Server.HtmlEncode(Convert.ToString(DataBinder.Eval(Container.DataItem, "Name"))) %>' />
					</ItemTemplate>
				</asp:TemplateColumn>
				<asp:TemplateColumn>
					<ItemTemplate><%# Server.HtmlEncode(Convert.ToString(DataBinder.Eval(Container.DataItem, "Description"))) %></ItemTemplate>
				</asp:TemplateColumn>
			</Columns>
		</asp:DataGrid>
		<uc:Footer id="_footer" runat="server" />
	</form>
</body>
</html>
