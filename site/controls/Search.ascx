<%@ Control Language="C#" AutoEventWireup="false" Inherits="mivilio.CRM.Web.UserControls.Search" %>
<%@ Register TagPrefix="rad" Namespace="Telerik.WebControls" Assembly="RadControls" %>
<script type="text/javascript">
	function SearchBox_OnKeyPress(e, key) {
		var code = e.keyCode ? e.keyCode : e.which;
		if (code == 13) {
			__doPostBack(key, '');
			return false;
		}
		return true;
	}
</script>
<asp:Label id="lblSearch" runat="server" Translate="true" Text="Search" />
<rad:RadTextBox id="_txtSearchText" runat="server" Columns="15" />
<input type="button" id="_btnSearch" runat="server" value="Go" class="button" />
<asp:TextBox id="searchCommandExecuted" runat="server" style="display:none" />
