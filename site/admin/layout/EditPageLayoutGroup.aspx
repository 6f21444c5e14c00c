<%@ Page Language="C#" AutoEventWireup="false" Inherits="mivilio.CRM.Web.EditPageLayoutGroup" %>
<!DOCTYPE html>
<html>
<head>
	<title>mivilio CRM - Group</title>
	<script type="text/javascript">
		function Save(id) {
			var form = document.frmData;
			window.opener.layoutRequest("Edit?" + id + "?" + form._txtGroupName.value + "?" + form._txtRows.value + "?" + form._ddlColumns.value);
			window.close();
		}
	</script>
</head>
<body>
	<form id="frmData" runat="server">
		<table cellspacing="0" cellpadding="3">
			<tr>
				<td><asp:Label id="_lblName" runat="server" Text="Name" /></td>
				<td><asp:TextBox id="_txtGroupName" runat="server" Columns="30" /></td>
			</tr>
			<tr>
				<td><asp:Label id="_lblRows" runat="server" Text="Rows" /></td>
				<td><asp:TextBox id="_txtRows" runat="server" Columns="3" /></td>
			</tr>
			<tr>
				<td><asp:Label id="_lblColumns" runat="server" Text="Columns" /></td>
				<td>
					<asp:DropDownList id="_ddlColumns" runat="server">
						<asp:ListItem Value="1" Text="1" />
						<asp:ListItem Value="2" Text="2" />
					</asp:DropDownList>
				</td>
			</tr>
		</table>
		<input type="button" id="_btnSave" runat="server" value="Save" />
		<input type="button" id="_btnCancel" runat="server" value="Cancel" onclick="window.close();" />
	</form>
</body>
</html>
