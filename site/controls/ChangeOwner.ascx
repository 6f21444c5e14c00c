<%@ Control Language="C#" AutoEventWireup="false" Inherits="mivilio.CRM.Web.UserControls.ChangeOwner" %>
<%@ Register TagPrefix="uc" TagName="UserPicker" Src="~/controls/userpicker.ascx" %>
<asp:Label id="_lblChangeOwner" runat="server" Translate="true" Text="Change owner:" />
<uc:UserPicker id="_userPicker" runat="server" />
<asp:Button id="_btnChangeOwner" runat="server" Translate="true" Text="Change" CssClass="button" CausesValidation="false" />
