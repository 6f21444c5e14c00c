<%@ Control Language="C#" AutoEventWireup="false" Inherits="mivilio.CRM.Web.UserControls.AssignedOpportunities" %>
<b><asp:Label id="_lblOpportunities" runat="server" Translate="true" Text="Opportunities" /></b>
<asp:Button id="_btnAddOpportunity" runat="server" Translate="true" Text="New Opportunity" CssClass="button" CausesValidation="false" /><br />
<asp:Label id="_lblNoItems" runat="server" Visible="false" />
<asp:DataGrid id="_dgOpportunities" runat="server" AutoGenerateColumns="false" Width="100%">
	<Columns>
		<asp:TemplateColumn>
			<ItemTemplate>
				<asp:HyperLink id="_hlkEdit" runat="server" Text="Edit" NavigateUrl='<%# "~/addeditopportunity.aspx?id=" + DataBinder.Eval(Container.DataItem, "UniqueID") %>' />
				<asp:ImageButton id="_ibtDel" runat="server" AlternateText="Delete" CausesValidation="false" CommandArgument='<%# DataBinder.Eval(Container.DataItem, "UniqueID") %>' OnCommand="DeleteOpportunity_Command" />
			</ItemTemplate>
		</asp:TemplateColumn>
		<asp:TemplateColumn>
			<ItemTemplate>
				<asp:HyperLink id="_hlkViewOpportunity" runat="server" Text='<%# HttpUtility.HtmlEncode((string)DataBinder.Eval(Container.DataItem, "DisplayName")) %>' NavigateUrl='<%# "~/viewopportunity.aspx?id=" + DataBinder.Eval(Container.DataItem, "UniqueID") %>' />
			</ItemTemplate>
		</asp:TemplateColumn>
		<asp:BoundColumn DataField="Stage" />
		<asp:BoundColumn DataField="Amount" DataFormatString="{0:N2}" />
		<asp:BoundColumn DataField="CloseDate" DataFormatString="{0:d}" />
	</Columns>
</asp:DataGrid>
