<%@ Control Language="C#" AutoEventWireup="false" Inherits="mivilio.CRM.Web.UserControls.AddEditPageLayoutControl" %>
<%@ Register TagPrefix="rad" Namespace="Telerik.WebControls" Assembly="RadControls" %>
<script type="text/javascript">
	// The dialogs (~/admin/layout/EditPageLayoutGroup.aspx, EditPageLayoutProperty.aspx) and the links of the layout
	// send their changes to the editor's panel: "Edit?...", "Delete?...", "Dock?..." (AddEditPageLayoutControl).
	function layoutRequest(arg) {
		window["<%= _editorAjaxPanel.ClientID %>"].AjaxRequest(arg);
	}
	function openLayoutDialog(url) {
		window.open("<%= ResolveUrl("~/admin/layout/") %>" + url, "layoutDialog", "width=420,height=260,resizable=yes");
	}
	function addGroup() {
		openLayoutDialog("EditPageLayoutGroup.aspx?id=newGroup&name=&rows=1&columns=2");
	}
	function editGroup(index, title, rows, columns) {
		openLayoutDialog("EditPageLayoutGroup.aspx?id=Group_" + index + "&name=" + encodeURIComponent(title) + "&rows=" + rows + "&columns=" + columns);
	}
	function deleteGroup(index) {
		if (window.confirm("Do you really want to delete this group?"))
			layoutRequest("Delete?Group?" + index);
	}
	function editCell(location, title, mandatory, readOnly, mandatoryDisabled, readOnlyDisabled) {
		if (mandatory == "" && readOnly == "")
			openLayoutDialog("EditPageLayoutProperty.aspx?id=Item_" + encodeURIComponent(location) + "&name=" + encodeURIComponent(title) + "&mandatory=default&readonly=default");
		else
			openLayoutDialog("EditPageLayoutProperty.aspx?id=Property_" + encodeURIComponent(location) + "&name=" + encodeURIComponent(title) + "&mandatory=" + mandatory + "&readonly=" + readOnly +
				"&mdisabled=" + (mandatoryDisabled || "") + "&rdisabled=" + (readOnlyDisabled || ""));
	}
	function deleteCell(location) {
		layoutRequest("Delete?Cell?" + location);
	}
	function onClientDock(dockableObject) {
		layoutRequest("Dock?" + dockableObject.Id);
	}
</script>
<rad:RadDockingManager id="_radDockingManager" runat="server" />
<rad:RadWindowManager id="_radWindowManager" runat="server" />
<rad:RadAjaxPanel id="_editorAjaxPanel" runat="server">
	<table id="_layoutNameTable" runat="server" cellspacing="0" cellpadding="3">
		<tr>
			<td><asp:Label id="_lblLayoutName" runat="server" /></td>
			<td><rad:RadTextBox id="_txtLayoutName" runat="server" Columns="40" /></td>
		</tr>
	</table>
	<table id="_layoutTable" runat="server" width="100%" cellspacing="0" cellpadding="4">
		<tr valign="top">
			<td>
				<asp:Panel id="_layoutPanel" runat="server" />
				<input type="button" id="_btnAdd" runat="server" value="Add group" onclick="addGroup()" />
			</td>
			<td width="220">
				<asp:Panel id="_propertiesPanel" runat="server">
					<asp:Label id="_propertiesGridHeader" runat="server" Translate="true" Text="Fields" />
					<asp:DataGrid id="_propertiesGrid" runat="server" AutoGenerateColumns="false" ShowHeader="false" AllowPaging="true" PageSize="30" Width="100%"
						OnItemDataBound="_propertiesGrid_ItemDataBound" OnPageIndexChanged="_propertiesGrid_PageIndexChanged">
						<Columns>
							<asp:TemplateColumn>
								<ItemTemplate><asp:PlaceHolder id="_itemHolder" runat="server" /></ItemTemplate>
							</asp:TemplateColumn>
						</Columns>
						<PagerStyle Mode="NumericPages" />
					</asp:DataGrid>
				</asp:Panel>
			</td>
		</tr>
	</table>
	<asp:Button id="_btnSave" runat="server" Translate="true" Text="Save" CssClass="button" />
	<asp:Button id="_btnSaveAndNew" runat="server" Translate="true" Text="Save and New" CssClass="button" />
	<asp:Button id="_btnCancel" runat="server" Translate="true" Text="Cancel" CssClass="button" CausesValidation="false" />
</rad:RadAjaxPanel>
