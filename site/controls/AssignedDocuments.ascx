<%@ Control Language="C#" AutoEventWireup="false" Inherits="mivilio.CRM.Web.UserControls.AssignedDocuments" %>
<table width="100%" cellspacing="0" cellpadding="2">
	<tr>
		<td><b><asp:Label id="_lblAttachments" runat="server" Translate="true" Text="Attachments" /></b></td>
		<td align="right"><asp:Button id="_btnNewAttachment" runat="server" Translate="true" Text="New Attachment" CssClass="button" CausesValidation="false" /></td>
	</tr>
</table>
<asp:DataGrid id="_dgAttachments" runat="server" AutoGenerateColumns="false" Width="100%">
	<Columns>
		<asp:TemplateColumn>
			<ItemTemplate>
				<asp:HyperLink id="_hlkEdit" runat="server" Text="Edit" NavigateUrl='<%# "~/doc/epdoc.aspx?id=" + DataBinder.Eval(Container.DataItem, "UniqueID") %>' />
				<asp:ImageButton id="_ibtDel" runat="server" AlternateText="Delete" CausesValidation="false"
					CommandArgument='<%# DataBinder.Eval(Container.DataItem, "UniqueID") %>' OnCommand="DeleteDocument_Command" />
				<asp:LinkButton id="_lbtDownload" runat="server" Text="Download" CausesValidation="false"
					CommandArgument='<%# DataBinder.Eval(Container.DataItem, "UniqueID") %>' OnCommand="DownloadDocument_Command" />
			</ItemTemplate>
		</asp:TemplateColumn>
		<asp:TemplateColumn>
			<ItemTemplate>
				<asp:HyperLink id="_hlkView" runat="server" NavigateUrl='<%# "~/doc/vdoc.aspx?id=" + DataBinder.Eval(Container.DataItem, "UniqueID") %>'
					Text='<%# Server.HtmlEncode(Convert.ToString(DataBinder.Eval(Container.DataItem, "Name"))) %>' />
			</ItemTemplate>
		</asp:TemplateColumn>
		<asp:TemplateColumn>
			<ItemTemplate><%# Server.HtmlEncode(Convert.ToString(DataBinder.Eval(Container.DataItem, "Description"))) %></ItemTemplate>
		</asp:TemplateColumn>
		<asp:TemplateColumn>
			<ItemTemplate><%# Server.HtmlEncode(Convert.ToString(DataBinder.Eval(Container.DataItem, "Extension"))) %></ItemTemplate>
		</asp:TemplateColumn>
	</Columns>
</asp:DataGrid>
<asp:Label id="_lblNoItems" runat="server" Visible="false" />
