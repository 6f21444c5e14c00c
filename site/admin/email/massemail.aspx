<%@ Page Language="C#" AutoEventWireup="false" Inherits="mivilio.CRM.Web.UI.MassEmailPage" %>
<%@ Register TagPrefix="rad" Namespace="Telerik.WebControls" Assembly="RadControls" %>
<%@ Register TagPrefix="uc" TagName="MailAttachFiles" Src="~/controls/MailAttachFiles.ascx" %>
<%@ Register TagPrefix="uc" TagName="Header" Src="~/controls/Header.ascx" %>
<%@ Register TagPrefix="uc" TagName="UserInfo" Src="~/controls/UserInfo.ascx" %>
<%@ Register TagPrefix="uc" TagName="NavigationTabs" Src="~/controls/NavigationTabs.ascx" %>
<%@ Register TagPrefix="uc" TagName="Footer" Src="~/controls/Footer.ascx" %>
<!DOCTYPE html>
<html>
<head>
	<title>mivilio CRM - Mass E-mail</title>
	<script type="text/javascript">
	// checks or clears every recipient of step 2
	function CheckAllTargets(value)
	{
		var inputs = document.frmData.getElementsByTagName('input');
		for (var i = 0; i < inputs.length; i++)
			if (inputs[i].type == 'checkbox' && inputs[i].id.indexOf('_chkSelTarget') >= 0)
				inputs[i].checked = value;
	}
	</script>
</head>
<body>
	<form id="frmData" runat="server" enctype="multipart/form-data">
		<uc:Header id="_header" runat="server" />
		<uc:UserInfo id="_userInfo" runat="server" />
		<uc:NavigationTabs id="_navTabs" runat="server" />
		<h2><asp:Label id="_lblMassEmail" runat="server" Translate="true" Text="Mass E-mail" /></h2>
		<asp:Panel id="_pnlStep1" runat="server">
			<b><asp:Label id="lblStep1" runat="server" Translate="true" Text="Step 1: choose the view of the recipients" /></b><br />
			<asp:RadioButtonList id="_rdlStep1Views" runat="server" />
		</asp:Panel>
		<asp:Panel id="_pnlStep2" runat="server">
			<b><asp:Label id="lblStep2" runat="server" Translate="true" Text="Step 2: choose the recipients" /></b><br />
			<asp:DropDownList id="_ddlViews" runat="server" AutoPostBack="true" />
			<asp:HyperLink id="_hlkCheckAll" runat="server" NavigateUrl="javascript:CheckAllTargets(true)" Translate="true" Text="Check all" />
			<asp:HyperLink id="_hlkClearAll" runat="server" NavigateUrl="javascript:CheckAllTargets(false)" Translate="true" Text="Clear all" />
			<rad:RadGrid id="_dgTargets" runat="server" Width="100%">
				<Columns>
					<rad:GridTemplateColumn UniqueName="Select">
						<ItemTemplate><asp:CheckBox id="_chkSelTarget" runat="server" Checked="true" /></ItemTemplate>
					</rad:GridTemplateColumn>
					<rad:GridTemplateColumn UniqueName="Name">
						<HeaderTemplate>Name</HeaderTemplate>
						<ItemTemplate><%# Server.HtmlEncode(Convert.ToString(DataBinder.Eval(Container.DataItem, "DisplayName"))) %><%# Container.DataItem is mivilio.CRM.Data.IContactInformation ? " &lt;" + Server.HtmlEncode(((mivilio.CRM.Data.IContactInformation)Container.DataItem).Email) + "&gt;" : "" %></ItemTemplate>
					</rad:GridTemplateColumn>
					<rad:GridBoundColumn UniqueName="UniqueID" DataField="UniqueID" Display="false" />
				</Columns>
			</rad:RadGrid>
		</asp:Panel>
		<asp:Panel id="_pnlStep3" runat="server">
			<b><asp:Label id="lblStep3" runat="server" Translate="true" Text="Step 3: choose the template" /></b><br />
			<asp:RadioButtonList id="_rdlStep3Templates" runat="server" />
			<asp:Label id="lblNoTemplates" runat="server" Visible="false" Translate="true" Text="There are no e-mail templates." /><br />
			<asp:Label id="lblAdditionalInformation" runat="server" Translate="true" Text="Options" /><br />
			<asp:CheckBox id="_chkStep3BCC" runat="server" Checked="true" Translate="true" Text="Send me a copy (BCC)" /><br />
			<asp:CheckBox id="_chkStep3StoreActivity" runat="server" Checked="true" Translate="true" Text="Store each e-mail as an activity of its record" /><br />
			<asp:CheckBox id="_chkStep3SentReport" runat="server" Translate="true" Text="Send me a report" />
		</asp:Panel>
		<asp:Panel id="_pnlStep4" runat="server">
			<b><asp:Label id="lblStep4" runat="server" Translate="true" Text="Step 4: attach files" /></b><br />
			<uc:MailAttachFiles id="attachFiles" runat="server" />
		</asp:Panel>
		<asp:Panel id="_pnlStep5" runat="server">
			<b><asp:Label id="lblStep5" runat="server" Translate="true" Text="Step 5: confirm" /></b><br />
			<asp:Label id="_lblStep5Result" runat="server" />
		</asp:Panel>
		<asp:Panel id="_pnlStep6" runat="server">
			<b><asp:Label id="lblStep6" runat="server" Translate="true" Text="Step 6: status" /></b><br />
			<asp:Label id="_lblStep6Status" runat="server" />
		</asp:Panel>
		<p>
			<asp:Button id="_btnBack" runat="server" Translate="true" Text="&lt; Back" CssClass="button" CausesValidation="false" />
			<asp:Literal id="_ltlSpaces" runat="server" Text="&nbsp;&nbsp;" />
			<asp:Button id="_btnNext" runat="server" Translate="true" Text="Next &gt;" CssClass="button" />
			<asp:Button id="_btnSend" runat="server" Translate="true" Text="Send" CssClass="button" />
			<asp:Button id="_btnFinish" runat="server" Translate="true" Text="Finish" CssClass="button" />
		</p>
		<uc:Footer id="_footer" runat="server" />
	</form>
</body>
</html>
