<%@ Page Language="C#" AutoEventWireup="false" Inherits="mivilio.CRM.Web.Responses" %>
<%@ Register TagPrefix="uc" TagName="Header" Src="~/controls/Header.ascx" %>
<%@ Register TagPrefix="uc" TagName="UserInfo" Src="~/controls/UserInfo.ascx" %>
<%@ Register TagPrefix="uc" TagName="NavigationTabs" Src="~/controls/NavigationTabs.ascx" %>
<%@ Register TagPrefix="uc" TagName="Footer" Src="~/controls/Footer.ascx" %>
<!DOCTYPE html>
<html>
<head>
	<title>mivilio CRM - Responses</title>
	<script type="text/javascript">
		function checkAll(checked) {
			var inputs = document.frmData.getElementsByTagName("input");
			for (var i = 0; i < inputs.length; i++)
				if (inputs[i].type == "checkbox") inputs[i].checked = checked;
		}
	</script>
</head>
<body>
	<form id="frmData" runat="server">
		<uc:Header id="_header" runat="server" />
		<uc:UserInfo id="_userInfo" runat="server" />
		<uc:NavigationTabs id="_navTabs" runat="server" />
		<table width="100%" cellspacing="0" cellpadding="4">
			<tr valign="top">
				<td>
					<h2><asp:Label id="_lblViewResponses" runat="server" Translate="true" Text="Responses" /></h2>
					<asp:Label id="_lblSelectView" runat="server" Translate="true" Text="View" />
					<asp:DropDownList id="_ddlViews" runat="server" AutoPostBack="true" />
					<asp:LinkButton id="_btnEditView" runat="server" Translate="true" Text="Edit view" CausesValidation="false" />
					<asp:LinkButton id="_btnCreateView" runat="server" Translate="true" Text="Create view" CausesValidation="false" />
					<p><asp:Label id="_lblResponsesCount" runat="server" /></p>
					<asp:DataGrid id="_dgResponses" runat="server" AutoGenerateColumns="false" AllowPaging="true" PageSize="25" Width="100%">
						<Columns>
							<asp:TemplateColumn>
								<ItemTemplate>
									<input type="checkbox" id="_chkSelect" runat="server" value='<%# UrlEncrypt((string)DataBinder.Eval(Container.DataItem, "UniqueID")) %>' />
									<asp:HyperLink id="_hlkView" runat="server" NavigateUrl='<%# "viewSurvey.aspx?id=" + DataBinder.Eval(Container.DataItem, "Survey.UniqueID") %>' Translate="true" Text="Survey" />
									<asp:LinkButton id="_lbtDelete" runat="server" Translate="true" Text="Del" CausesValidation="false"
										CommandArgument='<%# DataBinder.Eval(Container.DataItem, "UniqueID") %>' OnCommand="DeleteItem_Command" />
								</ItemTemplate>
							</asp:TemplateColumn>
							<asp:TemplateColumn HeaderText="Survey">
								<ItemTemplate><%# Server.HtmlEncode((string)DataBinder.Eval(Container.DataItem, "Survey.Name")) %></ItemTemplate>
							</asp:TemplateColumn>
							<asp:BoundColumn HeaderText="Created" DataField="CreateDate" />
						</Columns>
					</asp:DataGrid>
					<asp:HyperLink id="_hlkCheckAll" runat="server" NavigateUrl="javascript:checkAll(true)" Translate="true" Text="Check all" />
					<asp:HyperLink id="_hlkClearAll" runat="server" NavigateUrl="javascript:checkAll(false)" Translate="true" Text="Clear all" />
					<asp:LinkButton id="_lbtDeleteSelected" runat="server" Translate="true" Text="Delete selected" CausesValidation="false" />
				</td>
				<td width="200">
					<b><asp:Label id="_lblTools" runat="server" Translate="true" Text="Tools" /></b><br />
					<asp:HyperLink id="_hlkNewTool" runat="server" NavigateUrl="Surveys.aspx" Translate="true" Text="Surveys" /><br />
					<asp:HyperLink id="_hlkMassEmail" runat="server" Translate="true" Text="Mass e-mail" />
				</td>
			</tr>
		</table>
		<uc:Footer id="_footer" runat="server" />
	</form>
</body>
</html>
