<%@ Control Language="C#" AutoEventWireup="false" Inherits="mivilio.CRM.Web.UserControls.AssignedCases" %>
<table width="100%" cellspacing="0" cellpadding="2">
	<tr>
		<td><b><asp:Label id="_lblCases" runat="server" Translate="true" Text="Cases" /></b></td>
		<td align="right"><asp:Button id="_btnAddCase" runat="server" Translate="true" Text="New Case" CssClass="button" CausesValidation="false" /></td>
	</tr>
</table>
<asp:DataGrid id="_dgCases" runat="server" AutoGenerateColumns="false" Width="100%">
	<Columns>
		<asp:TemplateColumn>
			<ItemTemplate>
				<asp:HyperLink id="_hlkEdit" runat="server" Translate="true" Text="Edit"
					NavigateUrl='<%# "~/addeditcase.aspx?id=" + DataBinder.Eval(Container.DataItem, "UniqueID") %>' />
				<asp:ImageButton id="_ibtDel" runat="server" AlternateText="Del" CausesValidation="false"
					CommandArgument='<%# DataBinder.Eval(Container.DataItem, "UniqueID") %>' OnCommand="DeleteCase_Command" />
			</ItemTemplate>
		</asp:TemplateColumn>
		<asp:TemplateColumn>
			<ItemTemplate>
				<asp:HyperLink id="_hlkViewCase" runat="server"
					NavigateUrl='<%# "~/viewcase.aspx?id=" + DataBinder.Eval(Container.DataItem, "UniqueID") %>'
					Text='<%# Server.HtmlEncode(Convert.ToString(DataBinder.Eval(Container.DataItem, "Subject"))) %>' />
			</ItemTemplate>
		</asp:TemplateColumn>
		<asp:TemplateColumn>
			<ItemTemplate><%# Server.HtmlEncode(Convert.ToString(DataBinder.Eval(Container.DataItem, "Status"))) %></ItemTemplate>
		</asp:TemplateColumn>
		<asp:TemplateColumn>
			<ItemTemplate><%# Server.HtmlEncode(Convert.ToString(DataBinder.Eval(Container.DataItem, "Type"))) %></ItemTemplate>
		</asp:TemplateColumn>
		<asp:TemplateColumn>
			<ItemTemplate><%# DataBinder.Eval(Container.DataItem, "CreateDate", "{0:d}") %></ItemTemplate>
		</asp:TemplateColumn>
	</Columns>
</asp:DataGrid>
<asp:Label id="_lblNoItems" runat="server" Visible="false" />
<asp:HyperLink id="_hlkViewAll" runat="server" />
