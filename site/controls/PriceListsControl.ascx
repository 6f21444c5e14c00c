<%@ Control Language="C#" AutoEventWireup="false" Inherits="mivilio.CRM.Web.UserControls.PriceListsControl" %>
<table width="100%" cellspacing="0" cellpadding="2">
	<tr>
		<td><asp:Label id="_lblPriceLists" runat="server" Translate="true" Text="Price Lists" CssClass="sectionTitle" /></td>
		<td align="right"><asp:Button id="_btnAddPriceList" runat="server" Translate="true" Text="Add to Price List" CausesValidation="false" /></td>
	</tr>
</table>
<asp:DataGrid id="_dgPriceLists" runat="server" AutoGenerateColumns="false" Width="100%">
	<Columns>
		<asp:TemplateColumn>
			<ItemTemplate>
				<asp:HyperLink id="_hlkEditPriceList" runat="server" Translate="true" Text="Edit" />
				<asp:ImageButton id="_ibtDel" runat="server" AlternateText="Delete" CausesValidation="false"
					CommandArgument='<%# DataBinder.Eval(Container.DataItem, "UniqueID") %>' OnCommand="DeletePriceList_Command" />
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
			<ItemTemplate>
				<asp:Label id="_lblPrice" runat="server" />
			</ItemTemplate>
		</asp:TemplateColumn>
	</Columns>
</asp:DataGrid>
<asp:Label id="_lblNoItems" runat="server" Visible="false" />
