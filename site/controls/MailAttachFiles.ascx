<%@ Control Language="C#" AutoEventWireup="false" Inherits="mivilio.CRM.Web.UserControls.MailAttachFiles" %>
<%@ Register TagPrefix="crm" Namespace="mivilio.CRM.Web.UI.Controls" Assembly="mivilio.CRM.Web" %>
<crm:Error id="_errControl" runat="server" />
<b><asp:Label id="lblInternalDocuments" runat="server" Text="Documents of the CRM" /></b><br />
<asp:Label id="lblInfo" runat="server" Text="Check the documents to attach." />
<asp:DataGrid id="dgDocuments" runat="server" AutoGenerateColumns="false" AllowPaging="true" PageSize="10" Width="100%">
	<Columns>
		<asp:TemplateColumn>
			<ItemTemplate>
				<input type="checkbox" id="chkSelect" runat="server" value='<%# DataBinder.Eval(Container.DataItem, "UniqueID") %>' />
			</ItemTemplate>
		</asp:TemplateColumn>
		<asp:TemplateColumn HeaderText="Name">
			<ItemTemplate><%# Server.HtmlEncode(Convert.ToString(DataBinder.Eval(Container.DataItem, "Name"))) %><%# Server.HtmlEncode(Convert.ToString(DataBinder.Eval(Container.DataItem, "Extension"))) %></ItemTemplate>
		</asp:TemplateColumn>
		<asp:TemplateColumn HeaderText="Description">
			<ItemTemplate><%# Server.HtmlEncode(Convert.ToString(DataBinder.Eval(Container.DataItem, "Description"))) %></ItemTemplate>
		</asp:TemplateColumn>
	</Columns>
</asp:DataGrid>
<br />
<b><asp:Label id="lblExternalDocuments" runat="server" Text="Files from this computer" /></b><br />
<asp:Label id="lblInfo1" runat="server" Text="Choose the files to attach." />
<asp:Panel id="pnlExternalAttachments" runat="server" />
