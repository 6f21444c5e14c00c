<%@ Page Language="C#" AutoEventWireup="false" Inherits="mivilio.CRM.Web.NewPageLayout" %>
<!DOCTYPE html>
<html>
<head>
	<title>mivilio CRM - New Page Layout</title>
</head>
<body>
	<form id="frmData" runat="server">
		<h2><asp:Image id="_imgBO" runat="server" AlternateText="" />&nbsp;<asp:Label id="_lblBOType" runat="server" />&nbsp;<asp:Label id="_lblBOLayout" runat="server" Translate="true" Text="New Page Layout" /></h2>
		<table cellspacing="0" cellpadding="3">
			<tr>
				<td><asp:Label id="_lblLayoutName" runat="server" /></td>
				<td><asp:TextBox id="_txtLayoutName" runat="server" Columns="30" MaxLength="100" /></td>
			</tr>
			<tr>
				<td><asp:Label id="_lblLayoutType" runat="server" /></td>
				<td>
					<asp:DropDownList id="_ddlLayoutType" runat="server">
						<asp:ListItem Value="AddEdit" Text="Add / Edit" />
						<asp:ListItem Value="RelatedLists" Text="Related Lists" />
					</asp:DropDownList>
				</td>
			</tr>
			<tr>
				<td><asp:Label id="_lblIsDefaultLayout" runat="server" /></td>
				<td><asp:CheckBox id="_chkIsDefault" runat="server" /></td>
			</tr>
		</table>
		<input type="submit" id="_btnSave" runat="server" value="Save" />
	</form>
</body>
</html>
