<%@ Page Language="C#" AutoEventWireup="false" Inherits="mivilio.CRM.Web.tools.Products2PriceListPage" %>
<%@ Register TagPrefix="crm" Namespace="mivilio.CRM.Web.UI.Controls" Assembly="mivilio.CRM.Web" %>
<!DOCTYPE html>
<html>
<head>
	<title>mivilio CRM - Add Products to Price List</title>
</head>
<body>
	<form id="frmData" runat="server">
		<h2><asp:Label id="_lblPriceList" runat="server" Translate="true" Text="Price List:" />&nbsp;<asp:Label id="_lblPriceListName" runat="server" /></h2>
		<crm:Error id="errError" runat="server" />
		<asp:Label id="_lblChooseProducts" runat="server" Translate="true" Text="Tick the products to add to the price list." />
		<asp:DataGrid id="_dgProducts" runat="server" AutoGenerateColumns="false" Width="100%">
			<Columns>
				<asp:TemplateColumn>
					<ItemTemplate>
						<asp:CheckBox id="_chkSelect" runat="server" />
						<input type="hidden" id="_hdnProductID" runat="server" value='<%# DataBinder.Eval(Container.DataItem, "UniqueID") %>' />
					</ItemTemplate>
				</asp:TemplateColumn>
				<asp:BoundColumn DataField="Name" />
				<asp:BoundColumn DataField="Description" />
			</Columns>
		</asp:DataGrid>
		<asp:Label id="_lblNoItems" runat="server" Visible="false" />
		<br />
		<asp:Button id="_btnSubmit" runat="server" Translate="true" Text="Add Products" />
		<asp:Button id="_btnCancel" runat="server" Translate="true" Text="Cancel" CausesValidation="false" />
	</form>
</body>
</html>
