<%@ Page Language="C#" AutoEventWireup="false" Inherits="mivilio.CRM.Web.tools.Product2OpportunityPage" %>
<%@ Register TagPrefix="crm" Namespace="mivilio.CRM.Web.UI.Controls" Assembly="mivilio.CRM.Web" %>
<!DOCTYPE html>
<html>
<head>
	<title>mivilio CRM - Add Products</title>
</head>
<body>
	<form id="frmData" runat="server">
		<h2><asp:Label id="_lblOpportunity" runat="server" Translate="true" Text="Opportunity:" />&nbsp;<asp:Label id="_lblOpportunityName" runat="server" /></h2>
		<crm:Error id="errError" runat="server" />
		<asp:Label id="_lblChoosePriceList" runat="server" Translate="true" Text="Choose a price list, then tick the products to add." /><br />
		<asp:Label id="_lblPriceList" runat="server" Translate="true" Text="Price List" />
		<asp:DropDownList id="_ddlPriceLists" runat="server" AutoPostBack="true" />
		<asp:RequiredFieldValidator id="_vldPriceList" EnableClientScript="false" runat="server" ControlToValidate="_ddlPriceLists" Display="Dynamic" Translate="true" ErrorMessage="Please choose a price list." Text="*" />
		<asp:DataGrid id="_dgProducts" runat="server" AutoGenerateColumns="false" Width="100%">
			<Columns>
				<asp:TemplateColumn>
					<ItemTemplate>
						<asp:CheckBox id="_chkSelect" runat="server" />
						<input type="hidden" id="_hdnProductID" runat="server" value='<%# DataBinder.Eval(Container.DataItem, "UniqueID") %>' />
					</ItemTemplate>
				</asp:TemplateColumn>
				<asp:BoundColumn DataField="Name" />
				<asp:BoundColumn />
				<asp:BoundColumn DataField="Description" />
			</Columns>
		</asp:DataGrid>
		<asp:Label id="_lblNoItems" runat="server" />
		<br />
		<asp:Button id="_btnSubmit" runat="server" Translate="true" Text="Add Products" />
		<asp:Button id="_btnCancel" runat="server" Translate="true" Text="Cancel" CausesValidation="false" />
	</form>
</body>
</html>
