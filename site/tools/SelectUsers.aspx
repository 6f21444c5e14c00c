<%@ Page Language="C#" AutoEventWireup="false" Inherits="mivilio.CRM.Web.SelectUsers" %>
<!DOCTYPE html>
<html>
<head>
	<title>mivilio CRM - Select users</title>
	<script type="text/javascript">
	// called by OK: the opener's addresses list (separated by ;) without the deleted ones, with the added ones
	function updateEmailsList(list, added, deleted)
	{
		var result = [];
		var i, parts = list.split(/[;,]/), gone = deleted.split(';'), add = added.split(';');
		for (i = 0; i < parts.length; i++)
		{
			var e = parts[i].replace(/^\s+|\s+$/g, '');
			if (e.length > 0 && gone.indexOf(e) < 0 && result.indexOf(e) < 0) result.push(e);
		}
		for (i = 0; i < add.length; i++)
			if (add[i].length > 0 && result.indexOf(add[i]) < 0) result.push(add[i]);
		return result.join(';');
	}
	</script>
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
