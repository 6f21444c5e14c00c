<%@ Page Language="C#" AutoEventWireup="false" Inherits="mivilio.CRM.Web.SelectUsers" %>
<!DOCTYPE html>
<html>
<head>
	<title>mivilio CRM - Select users</title>
</head>
<body>
	<form id="frmData" runat="server">
		<h3><asp:Label id="_lblViewUsers" runat="server" Translate="true" Text="Users" /></h3>
		<asp:DataGrid id="dgUsers" runat="server" AutoGenerateColumns="false" AllowPaging="true" PageSize="15" Width="100%">
			<Columns>
				<asp:TemplateColumn>
					<ItemTemplate>
						<asp:CheckBox id="chkUser" runat="server" Checked='<%# IsUserSelected(Convert.ToString(DataBinder.Eval(Container.DataItem, "UniqueID"))) %>' />
						<input type="hidden" id="hUserEmail" runat="server" value='<%# DataBinder.Eval(Container.DataItem, "Email") %>' />
						<input type="hidden" id="hUserID" runat="server" value='<%# DataBinder.Eval(Container.DataItem, "UniqueID") %>' />
					</ItemTemplate>
				</asp:TemplateColumn>
				<asp:BoundColumn DataField="Name" />
				<asp:BoundColumn DataField="Email" />
			</Columns>
		</asp:DataGrid>
		<asp:Button id="btnReturn" runat="server" Translate="true" Text="OK" CssClass="button" />
	</form>
</body>
</html>
