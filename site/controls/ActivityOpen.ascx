<%@ Control Language="C#" AutoEventWireup="false" Inherits="mivilio.CRM.Web.UserControls.ActivityOpen" %>
<table width="100%" cellspacing="0" cellpadding="2">
	<tr>
		<td><b><asp:Label id="_lblOpenActivities" runat="server" Translate="true" Text="Open Activities" /></b></td>
		<td align="right">
			<asp:Button id="_btnAddTask" runat="server" Translate="true" Text="New Task" CssClass="button" CausesValidation="false" />
			<asp:Button id="_btnAddEvent" runat="server" Translate="true" Text="New Event" CssClass="button" CausesValidation="false" />
		</td>
	</tr>
</table>
<asp:DataGrid id="_dgOpenActivities" runat="server" AutoGenerateColumns="false" Width="100%">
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
	</Columns>
</asp:DataGrid>
<asp:Label id="_lblNoItems" runat="server" Visible="false" />
<asp:HyperLink id="_hlkViewAll" runat="server" />
