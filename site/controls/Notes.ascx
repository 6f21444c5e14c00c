<%@ Control Language="C#" AutoEventWireup="false" Inherits="mivilio.CRM.Web.UserControls.Notes" %>
<table width="100%" cellspacing="0" cellpadding="2">
	<tr>
		<td><b><asp:Label id="lblNotes" runat="server" Translate="true" Text="Notes" /></b></td>
		<td align="right"><asp:Button id="_btnAddNote" runat="server" Translate="true" Text="New Note" CssClass="button" CausesValidation="false" /></td>
	</tr>
</table>
<asp:DataGrid id="_dgNotes" runat="server" AutoGenerateColumns="false" Width="100%">
	<Columns>
		<asp:TemplateColumn>
			<ItemTemplate>
				<asp:HyperLink id="_hlkEdit" runat="server" Translate="true" Text="Edit" />
				<asp:ImageButton id="_ibtDel" runat="server" AlternateText="Del" CausesValidation="false"
					CommandArgument='<%# DataBinder.Eval(Container.DataItem, "UniqueID") %>' OnCommand="DeleteNote_Command" />
			</ItemTemplate>
		</asp:TemplateColumn>
		<asp:TemplateColumn />
		<asp:TemplateColumn>
			<ItemTemplate><%# DataBinder.Eval(Container.DataItem, "UpdateDate") %></ItemTemplate>
		</asp:TemplateColumn>
	</Columns>
</asp:DataGrid>
<asp:Label id="_lblNoItems" runat="server" Visible="false" />
