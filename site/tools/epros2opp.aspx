<%@ Page Language="C#" AutoEventWireup="false" Inherits="mivilio.CRM.Web.tools.EditAllProducts2OpportunityPage" %>
<%@ Register TagPrefix="crm" Namespace="mivilio.CRM.Web.UI.Controls" Assembly="mivilio.CRM.Web" %>
<!DOCTYPE html>
<html>
<head>
	<title>mivilio CRM - Edit Products</title>
</head>
<body>
	<form id="frmData" runat="server">
		<h2><asp:Label id="_lblOpportunity" runat="server" Translate="true" Text="Opportunity:" />&nbsp;<asp:Label id="_lblOpportunityName" runat="server" /></h2>
		<asp:Label id="_lblEditProducts" runat="server" Translate="true" Text="Edit the quantities and sales prices of the products." />
		<crm:Error id="errError" runat="server" />
		<asp:DataGrid id="_dgProducts" runat="server" AutoGenerateColumns="false" Width="100%">
			<Columns>
				<asp:TemplateColumn>
					<ItemTemplate>
						<%# Server.HtmlEncode(Convert.ToString(DataBinder.Eval(Container.DataItem, "Name"))) %>
						<input type="hidden" id="_hdnProductID" runat="server" value='<%# DataBinder.Eval(Container.DataItem, "UniqueID") %>' />
					</ItemTemplate>
				</asp:TemplateColumn>
				<asp:TemplateColumn>
					<ItemTemplate>
						<asp:TextBox id="_txtQuantity" runat="server" Columns="6" />
						<asp:RequiredFieldValidator id="_vldQuantity" runat="server" ControlToValidate="_txtQuantity" Display="Dynamic" Text="*" />
						<asp:CompareValidator id="_vldCompareQuantity" runat="server" ControlToValidate="_txtQuantity" Operator="DataTypeCheck" Type="Integer" Display="Dynamic" Text="*" />
					</ItemTemplate>
				</asp:TemplateColumn>
				<asp:TemplateColumn>
					<ItemTemplate>
						<asp:TextBox id="_txtSalesPrice" runat="server" Columns="10" />
						<asp:RequiredFieldValidator id="_vldSalesPrice" runat="server" ControlToValidate="_txtSalesPrice" Display="Dynamic" Text="*" />
						<asp:CompareValidator id="_vldCompareSalesPrice" runat="server" ControlToValidate="_txtSalesPrice" Operator="DataTypeCheck" Type="Double" Display="Dynamic" Text="*" />
					</ItemTemplate>
				</asp:TemplateColumn>
			</Columns>
		</asp:DataGrid>
		<br />
		<asp:Button id="_btnSubmit" runat="server" Translate="true" Text="Save" />
		<asp:Button id="_btnCancel" runat="server" Translate="true" Text="Cancel" CausesValidation="false" />
	</form>
</body>
</html>
