<%@ Page Language="C#" AutoEventWireup="false" Inherits="mivilio.CRM.Web.Tools.TemplatePickerPage" %>
<%@ Register TagPrefix="rad" Namespace="Telerik.WebControls" Assembly="RadControls" %>
<!DOCTYPE html>
<html>
<head>
	<title>mivilio CRM - Select a Template</title>
	<script type="text/javascript">
	// hands the chosen template to the e-mail being written, which loads it on its next postback
	function SelectTemplate(id)
	{
		var f = window.opener.document.frmData;
		f._hdnTemplateID.value = id;
		f.submit();
		window.close();
	}
	</script>
</head>
<body>
	<form id="frmData" runat="server">
		<h3>Select a Template</h3>
		<rad:RadGrid id="_dgTemplates" runat="server" Width="100%" AllowPaging="true" PageSize="20">
			<Columns>
				<rad:GridTemplateColumn UniqueName="Name">
					<HeaderTemplate>Name</HeaderTemplate>
					<ItemTemplate>
						<a href='javascript:SelectTemplate(&quot;<%# DataBinder.Eval(Container.DataItem, "UniqueID") %>&quot;)'><%# Server.HtmlEncode(Convert.ToString(DataBinder.Eval(Container.DataItem, "Name"))) %></a>
					</ItemTemplate>
				</rad:GridTemplateColumn>
				<rad:GridTemplateColumn UniqueName="Description">
					<HeaderTemplate>Description</HeaderTemplate>
					<ItemTemplate><%# Server.HtmlEncode(Convert.ToString(DataBinder.Eval(Container.DataItem, "Description"))) %></ItemTemplate>
				</rad:GridTemplateColumn>
			</Columns>
		</rad:RadGrid>
	</form>
</body>
</html>
