<%@ Page Language="C#" AutoEventWireup="false" Inherits="mivilio.CRM.Web.DefaultPage" %>
<%@ Register TagPrefix="rad" Namespace="Telerik.WebControls" Assembly="RadControls" %>
<%@ Register TagPrefix="uc" TagName="Header" Src="~/controls/Header.ascx" %>
<%@ Register TagPrefix="uc" TagName="UserInfo" Src="~/controls/UserInfo.ascx" %>
<%@ Register TagPrefix="uc" TagName="NavigationTabs" Src="~/controls/NavigationTabs.ascx" %>
<%@ Register TagPrefix="uc" TagName="Toolbox" Src="~/controls/Toolbox.ascx" %>
<%@ Register TagPrefix="uc" TagName="RecentVisietedBOsUC" Src="~/controls/RecentVisietedBOsUC.ascx" %>
<%@ Register TagPrefix="uc" TagName="Footer" Src="~/controls/Footer.ascx" %>
<!DOCTYPE html>
<html>
<head>
	<title>mivilio CRM - Home</title>
</head>
<body>
	<form id="frmData" runat="server">
		<uc:Header id="_header" runat="server" />
		<uc:UserInfo id="_userInfo" runat="server" />
		<uc:NavigationTabs id="_navTabs" runat="server" />
		<table width="100%" cellspacing="0" cellpadding="4">
			<tr valign="top">
				<td width="180">
					<uc:Toolbox id="_toolbox" runat="server" />
					<uc:RecentVisietedBOsUC id="_recentVisitedBOs" runat="server" />
				</td>
				<td>
					<h2><asp:Label id="_lblToday" runat="server" />&nbsp;<asp:Label id="_lblTodayDate" runat="server" /></h2>
					<table width="100%" cellspacing="0" cellpadding="4">
						<tr valign="top">
							<td width="220">
								<asp:Label id="_lblCalendar" runat="server" Translate="true" Text="Calendar" CssClass="sectionTitle" /><br />
								<rad:RadCalendar id="_cldCalendar" runat="server" AutoPostBack="true" />
							</td>
							<td>
								<asp:Button id="_btnAddEvent" runat="server" Translate="true" Text="New Event" CssClass="button" CausesValidation="false" />
								<rad:RadAjaxPanel id="_pnlEvents" runat="server">
									<asp:DataGrid id="_dgEvents" runat="server" AutoGenerateColumns="false" ShowHeader="false" Width="100%">
										<Columns>
											<asp:TemplateColumn />
										</Columns>
									</asp:DataGrid>
								</rad:RadAjaxPanel>
							</td>
						</tr>
					</table>
					<asp:Label id="_lblTasks" runat="server" Translate="true" Text="Tasks" CssClass="sectionTitle" />
					<asp:Button id="_btnAddTask" runat="server" Translate="true" Text="New Task" CssClass="button" CausesValidation="false" />
					<asp:Label id="_lblViewTasks" runat="server" Translate="true" Text="View:" />
					<asp:DropDownList id="_ddlViewsTasks" runat="server" AutoPostBack="true" />
					<rad:RadAjaxPanel id="_pnlTasks" runat="server">
						<asp:DataGrid id="_dgTasks" runat="server" AutoGenerateColumns="false" Width="100%">
							<Columns>
								<asp:TemplateColumn>
									<ItemTemplate>
										<asp:LinkButton id="_lbtClose" runat="server" Translate="true" Text="Close" CausesValidation="false"
											CommandArgument='<%# DataBinder.Eval(Container.DataItem, "UniqueID") %>' OnCommand="CloseItem_Command" />
									</ItemTemplate>
								</asp:TemplateColumn>
								<asp:TemplateColumn>
									<ItemTemplate>
										<asp:Image id="_imgPriority" runat="server" />
									</ItemTemplate>
								</asp:TemplateColumn>
								<asp:TemplateColumn>
									<ItemTemplate>
										<asp:HyperLink id="_hlkTask" runat="server"
											NavigateUrl='<%# "viewtask.aspx?id=" + DataBinder.Eval(Container.DataItem, "UniqueID") %>'
											Text='<%# Server.HtmlEncode(Convert.ToString(DataBinder.Eval(Container.DataItem, "Subject"))) %>' />
									</ItemTemplate>
								</asp:TemplateColumn>
								<asp:TemplateColumn />
								<asp:TemplateColumn />
							</Columns>
						</asp:DataGrid>
					</rad:RadAjaxPanel>
				</td>
			</tr>
		</table>
		<uc:Footer id="_footer" runat="server" />
	</form>
</body>
</html>
