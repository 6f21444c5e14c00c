<%@ Control Language="C#" AutoEventWireup="false" Inherits="mivilio.CRM.Web.UserControls.AssignedContacts" %>
<b><asp:Label id="_lblContacts" runat="server" Translate="true" Text="Contacts" /></b>
<asp:Button id="_btnAddContact" runat="server" Translate="true" Text="New Contact" CssClass="button" CausesValidation="false" /><br />
<asp:Label id="_lblNoItems" runat="server" Visible="false" />
<asp:DataGrid id="_dgContacts" runat="server" AutoGenerateColumns="false" Width="100%">
	<Columns>
		<asp:TemplateColumn>
			<ItemTemplate>
				<asp:HyperLink id="_hlkEdit" runat="server" Text="Edit" NavigateUrl='<%# "~/addeditcontact.aspx?id=" + DataBinder.Eval(Container.DataItem, "UniqueID") %>' />
				<asp:ImageButton id="_ibtDel" runat="server" AlternateText="Delete" CausesValidation="false" CommandArgument='<%# DataBinder.Eval(Container.DataItem, "UniqueID") %>' OnCommand="DeleteContact_Command" />
			</ItemTemplate>
		</asp:TemplateColumn>
		<asp:TemplateColumn>
			<ItemTemplate>
				<asp:HyperLink id="_hlkViewContact" runat="server" Text='<%# HttpUtility.HtmlEncode((string)DataBinder.Eval(Container.DataItem, "DisplayName")) %>' NavigateUrl='<%# "~/viewcontact.aspx?id=" + DataBinder.Eval(Container.DataItem, "UniqueID") %>' />
			</ItemTemplate>
		</asp:TemplateColumn>
		<asp:BoundColumn DataField="Position" />
		<asp:BoundColumn DataField="Email" />
		<asp:BoundColumn DataField="Phone" />
		<asp:BoundColumn DataField="Handy" />
		<asp:BoundColumn DataField="Fax" />
	</Columns>
</asp:DataGrid>
