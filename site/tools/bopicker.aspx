<%@ Page Language="C#" AutoEventWireup="false" Inherits="mivilio.CRM.Web.Tools.BOPickerPage" %>
<%@ Register TagPrefix="rad" Namespace="Telerik.WebControls" Assembly="RadControls" %>
<!DOCTYPE html>
<html>
<head>
	<title>mivilio CRM - Pick a record</title>
	<script type="text/javascript">
		function selectBO(id, name) {
			if (window.opener) {
				var idCtrl = window.opener.document.getElementById('<%= IDCtrl %>');
				var nameCtrl = window.opener.document.getElementById('<%= NameCtrl %>');
				if (idCtrl) idCtrl.value = id;
				if (nameCtrl) nameCtrl.value = name;
			}
			window.close();
		}
	</script>
</head>
<body>
	<form id="frmData" runat="server">
		<asp:Label id="_lblSearch" runat="server" Translate="true" Text="Search:" />
		<asp:TextBox id="txtSearchText" runat="server" Columns="25" />
		<asp:Button id="btnSearch" runat="server" Translate="true" Text="Search" CssClass="button" />
		<rad:RadGrid id="_radBOs" runat="server" AutoGenerateColumns="false" AllowPaging="true" PageSize="10" Width="100%">
			<Columns>
				<rad:GridTemplateColumn UniqueName="Name">
					<ItemTemplate>
						<a href="#" onclick='selectBO(<%# System.Web.HttpUtility.JavaScriptStringEncode(Convert.ToString(DataBinder.Eval(Container.DataItem, "UniqueID")), true) %>, <%# System.Web.HttpUtility.JavaScriptStringEncode(Convert.ToString(DataBinder.Eval(Container.DataItem, "DisplayName")), true) %>); return false;'><%# Server.HtmlEncode(Convert.ToString(DataBinder.Eval(Container.DataItem, "DisplayName"))) %></a>
					</ItemTemplate>
				</rad:GridTemplateColumn>
			</Columns>
		</rad:RadGrid>
	</form>
</body>
</html>
