<%@ Page Language="C#" AutoEventWireup="false" Inherits="mivilio.CRM.Web.UsersPage" %>
<%@ Register TagPrefix="uc" TagName="Header" Src="~/controls/Header.ascx" %>
<%@ Register TagPrefix="uc" TagName="UserInfo" Src="~/controls/UserInfo.ascx" %>
<%@ Register TagPrefix="uc" TagName="NavigationTabs" Src="~/controls/NavigationTabs.ascx" %>
<%@ Register TagPrefix="uc" TagName="Footer" Src="~/controls/Footer.ascx" %>
<!DOCTYPE html>
<html>
<head>
	<title>mivilio CRM - Users</title>
	<script type="text/javascript">
		function checkAll(value) {
			var inputs = document.frmData.getElementsByTagName("input");
			for (var i = 0; i < inputs.length; i++)
				if (inputs[i].type == "checkbox") inputs[i].checked = value;
		}
	</script>
</head>
<body>
	<form id="frmData" runat="server">
		<uc:Header id="_header" runat="server" />
		<uc:UserInfo id="_userInfo" runat="server" />
		<uc:NavigationTabs id="_navTabs" runat="server" />
		<h2><asp:Label id="_lblViewUsers" runat="server" Translate="true" Text="Users" /></h2>
		<asp:Button id="_btnNewUser" runat="server" Translate="true" Text="New User" CssClass="button" CausesValidation="false" />
		<asp:HyperLink id="_hlkCheckAll" runat="server" Translate="true" Text="Check all" NavigateUrl="javascript:checkAll(true)" />
		<asp:HyperLink id="_hlkClearAll" runat="server" Translate="true" Text="Clear all" NavigateUrl="javascript:checkAll(false)" />
		<asp:LinkButton id="_lbtResetPasswords" runat="server" Translate="true" Text="Reset passwords" CausesValidation="false" />
		<asp:DataGrid id="_dgUsers" runat="server" AutoGenerateColumns="false" AllowPaging="true" PageSize="20" Width="100%" CellPadding="3">
			<Columns>
				<asp:TemplateColumn HeaderText="&nbsp;">
					<ItemTemplate> <input type="checkbox" id="_chkUser" runat="server" value='<%# DataBinder.Eval(Container.DataItem, "UniqueID") %>' /></ItemTemplate>
				</asp:TemplateColumn>
				<asp:TemplateColumn HeaderText="Name">
					<ItemTemplate><a href='viewuser.aspx?id=<%# DataBinder.Eval(Container.DataItem, "UniqueID") %>'><%# Server.HtmlEncode(Convert.ToString(DataBinder.Eval(Container.DataItem, "Name"))) %></a></ItemTemplate>
				</asp:TemplateColumn>
				<asp:TemplateColumn HeaderText="User name">
					<ItemTemplate><%# Server.HtmlEncode(Convert.ToString(DataBinder.Eval(Container.DataItem, "LogonID"))) %></ItemTemplate>
				</asp:TemplateColumn>
				<asp:TemplateColumn HeaderText="E-mail">
					<ItemTemplate><%# Server.HtmlEncode(Convert.ToString(DataBinder.Eval(Container.DataItem, "Email"))) %></ItemTemplate>
				</asp:TemplateColumn>
				<asp:TemplateColumn HeaderText="Active">
					<ItemTemplate><%# (bool)DataBinder.Eval(Container.DataItem, "IsActive") ? "Yes" : "No" %></ItemTemplate>
				</asp:TemplateColumn>
			</Columns>
			<PagerStyle Mode="NumericPages" />
		</asp:DataGrid>
		<uc:Footer id="_footer" runat="server" />
	</form>
</body>
</html>
