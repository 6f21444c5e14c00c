<%@ Control Language="C#" AutoEventWireup="false" Inherits="mivilio.CRM.Web.UserControls.AssignedProducts" %>
<table width="100%" cellspacing="0" cellpadding="2">
	<tr>
		<td><asp:Label id="_lblProducts" runat="server" Translate="true" Text="Products" CssClass="sectionTitle" /></td>
		<td align="right">
			<asp:Button id="_btnAddProduct" runat="server" Translate="true" Text="Add Product" CausesValidation="false" />
			<asp:Button id="_btnEditAll" runat="server" Translate="true" Text="Edit All" CausesValidation="false" />
		</td>
	</tr>
</table>
<asp:DataGrid id="_dgProducts" runat="server" AutoGenerateColumns="false" Width="100%">
	<Columns>
		<asp:TemplateColumn>
			<ItemTemplate>
				<asp:HyperLink id="_hlkEdit" runat="server" Translate="true" Text="Edit" />
				<asp:ImageButton id="_ibtDel" runat="server" AlternateText="Delete" CausesValidation="false"
					CommandArgument='<%# DataBinder.Eval(Container.DataItem, "UniqueID") %>' OnCommand="DeleteProduct_Command" />
			</ItemTemplate>
		</asp:TemplateColumn>
		<asp:TemplateColumn>
			<ItemTemplate>
				<asp:HyperLink id="_hlkProduct" runat="server"
					NavigateUrl='<%# "~/viewproduct.aspx?id=" + Server.UrlEncode(Convert.ToString(DataBinder.Eval(Container.DataItem, "UniqueID"))) %>'
					Text='<%# Server.HtmlEncode(Convert.ToString(DataBinder.Eval(Container.DataItem, "Name"))) %>' />
			</ItemTemplate>
		</asp:TemplateColumn>
		<asp:BoundColumn />
		<asp:BoundColumn />
		<asp:BoundColumn />
	</Columns>
</asp:DataGrid>
<asp:Label id="_lblNoItems" runat="server" Visible="false" />
