<%@ Page Language="C#" AutoEventWireup="false" Inherits="mivilio.CRM.Web.SelectUser" %>
<!DOCTYPE html>
<html>
<head>
	<title>mivilio CRM - Select a user</title>
</head>
<body>
	<form id="frmData" runat="server">
		<h3><asp:Label id="_lblViewUsers" runat="server" Translate="true" Text="Users" /></h3>
		<asp:DataGrid id="dgUsers" runat="server" AutoGenerateColumns="false" AllowPaging="true" PageSize="15" Width="100%">
			<Columns>
				<asp:TemplateColumn>
					<ItemTemplate>
						<asp:LinkButton id="_lbtSelect" runat="server" CommandName="SelectOwner" CausesValidation="false"
							CommandArgument='<%# DataBinder.Eval(Container.DataItem, "UniqueID") + "," + DataBinder.Eval(Container.DataItem, "Name") %>'
							Text='<%# Server.HtmlEncode(Convert.ToString(DataBinder.Eval(Container.DataItem, "Name"))) %>' />
					</ItemTemplate>
				</asp:TemplateColumn>
				<asp:BoundColumn DataField="Email" />
			</Columns>
		</asp:DataGrid>
	</form>
</body>
</html>
