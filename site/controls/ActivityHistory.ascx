<%@ Control Language="C#" AutoEventWireup="false" Inherits="mivilio.CRM.Web.UserControls.ActivityHistory" %>
<table width="100%" cellspacing="0" cellpadding="2">
	<tr>
		<td><b><asp:Label id="lblActivityHistory" runat="server" Translate="true" Text="Activity History" /></b></td>
		<td align="right">
			<asp:Button id="_btnLogActivity" runat="server" Translate="true" Text="Log an Activity" CssClass="button" CausesValidation="false" />
			<asp:Button id="_btnSendAnEmail" runat="server" Translate="true" Text="Send an E-mail" CssClass="button" CausesValidation="false" />
		</td>
	</tr>
</table>
<asp:DataGrid id="_dgCompletedActivities" runat="server" AutoGenerateColumns="false" Width="100%">
	<Columns>
		<asp:TemplateColumn>
			<ItemTemplate>
				<asp:HyperLink id="_hlkEdit" runat="server" Translate="true" Text="Edit" />
				<asp:ImageButton id="_ibtDel" runat="server" AlternateText="Del" CausesValidation="false" OnCommand="DeleteActivity_Command" />
			</ItemTemplate>
		</asp:TemplateColumn>
		<asp:TemplateColumn>
			<ItemTemplate><asp:HyperLink id="hlView" runat="server" /></ItemTemplate>
		</asp:TemplateColumn>
		<asp:TemplateColumn />
		<asp:TemplateColumn />
		<asp:TemplateColumn />
		<asp:TemplateColumn>
			<ItemTemplate><%# DataBinder.Eval(Container.DataItem, "UpdateDate") %></ItemTemplate>
		</asp:TemplateColumn>
	</Columns>
</asp:DataGrid>
<asp:Label id="_lblNoItems" runat="server" Visible="false" />
<asp:HyperLink id="_hlkViewAll" runat="server" />
