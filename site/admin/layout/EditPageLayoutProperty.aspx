<%@ Page Language="C#" AutoEventWireup="false" Inherits="mivilio.CRM.Web.EditPageLayoutProperty" %>
<!DOCTYPE html>
<html>
<head>
	<title>mivilio CRM - Field</title>
	<script type="text/javascript">
		function Save(id) {
			var form = document.frmData;
			var arg = "Edit?" + id + "?" + form._txtPropertyName.value;
			if (id.indexOf("Property_") == 0)
				arg += "?" + (form._chkMandatory ? form._chkMandatory.checked : false) + "?" + (form._chkReadOnly ? form._chkReadOnly.checked : false);
			window.opener.layoutRequest(arg);
			window.close();
		}
	</script>
</head>
<body>
	<form id="frmData" runat="server">
		<table cellspacing="0" cellpadding="3">
			<tr>
				<td><asp:Label id="_lblName" runat="server" Text="Title" /></td>
				<td><asp:TextBox id="_txtPropertyName" runat="server" Columns="30" /></td>
			</tr>
			<tr>
				<td></td>
				<td>
					<asp:CheckBox id="_chkMandatory" runat="server" Text="Mandatory" />
					<asp:CheckBox id="_chkReadOnly" runat="server" Text="Read-only" />
				</td>
			</tr>
		</table>
		<input type="button" id="_btnSave" runat="server" value="Save" />
		<input type="button" id="_btnCancel" runat="server" value="Cancel" onclick="window.close();" />
	</form>
</body>
</html>
