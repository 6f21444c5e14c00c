<%@ Control Language="C#" AutoEventWireup="false" Inherits="mivilio.CRM.Web.UserControls.UserPicker" %>
<script type="text/javascript">
	function openUserPicker(e, nameId, idId, url) {
		window.open(url + '?IDCtrl=' + encodeURIComponent(nameId) + '&IDHidden=' + encodeURIComponent(idId), 'userPickerWindow', 'width=450,height=400,resizable=yes,scrollbars=yes');
		return false;
	}
</script>
<asp:TextBox id="_txtName" runat="server" Columns="25" />
<input type="hidden" id="_ID" runat="server" />
<asp:HyperLink id="_search" runat="server" Translate="true" Text="Search" style="cursor:pointer" />
<asp:HyperLink id="_cancel" runat="server" Translate="true" Text="Clear" style="cursor:pointer" />
<asp:RequiredFieldValidator id="_vldRequiredUser" runat="server" ControlToValidate="_txtName" Display="Dynamic" Text="*" Visible="false" />
