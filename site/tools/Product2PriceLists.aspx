<%@ Page Language="C#" AutoEventWireup="false" Inherits="mivilio.CRM.Web.Product2PriceListsPage" %>
<%@ Register TagPrefix="crm" Namespace="mivilio.CRM.Web.UI.Controls" Assembly="mivilio.CRM.Web" %>
<!DOCTYPE html>
<html>
<head>
	<title>mivilio CRM - Add Product to Price Lists</title>
</head>
<body>
	<form id="frmData" runat="server">
		<h2><asp:Label id="_lblProduct" runat="server" Translate="true" Text="Product:" />&nbsp;<asp:Label id="_lblProductName" runat="server" /></h2>
		<crm:Error id="errError" runat="server" />
		<asp:Label id="_lblChoosePriceLists" runat="server" Translate="true" Text="Tick the price lists to add the product to." />
		<asp:DataGrid id="_dgPriceLists" runat="server" AutoGenerateColumns="false" Width="100%">
			<Columns>
				<asp:TemplateColumn>
					<ItemTemplate>
						<asp:CheckBox id="_chkSelect" runat="server" />
						<input type="hidden" id="_hdnPriceListID" runat="server" value='<%# DataBinder.Eval(Container.DataItem, "UniqueID") %>' />
					</ItemTemplate>
				</asp:TemplateColumn>
				<asp:BoundColumn DataField="Name" />
				<asp:BoundColumn DataField="Description" />
			</Columns>
		</asp:DataGrid>
		<asp:Label id="_lblNoItems" runat="server" Visible="false" />
		<br />
		<asp:Button id="_btnSubmit" runat="server" Translate="true" Text="Add to Price Lists" />
		<asp:Button id="_btnCancel" runat="server" Translate="true" Text="Cancel" CausesValidation="false" />
	</form>
</body>
</html>
