<%@ Page Language="C#" AutoEventWireup="false" Inherits="mivilio.CRM.Web.UI.AttachFilesToEmail" %>
<%@ Register TagPrefix="uc" TagName="MailAttachFiles" Src="~/controls/MailAttachFiles.ascx" %>
<%@ Register TagPrefix="uc" TagName="Header" Src="~/controls/Header.ascx" %>
<%@ Register TagPrefix="uc" TagName="UserInfo" Src="~/controls/UserInfo.ascx" %>
<%@ Register TagPrefix="uc" TagName="NavigationTabs" Src="~/controls/NavigationTabs.ascx" %>
<%@ Register TagPrefix="uc" TagName="Footer" Src="~/controls/Footer.ascx" %>
<!DOCTYPE html>
<html>
<head>
	<title>mivilio CRM - Attach Files</title>
</head>
<body>
	<form id="frmData" runat="server" enctype="multipart/form-data">
		<uc:Header id="_header" runat="server" />
		<uc:UserInfo id="_userInfo" runat="server" />
		<uc:NavigationTabs id="_navTabs" runat="server" />
		<uc:MailAttachFiles id="attachFiles" runat="server" />
		<asp:Button id="btnContinueToMessage" runat="server" Translate="true" Text="Continue to Message" CssClass="button" />
		<uc:Footer id="_footer" runat="server" />
	</form>
</body>
</html>
