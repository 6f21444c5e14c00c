<%@ Control Language="C#" AutoEventWireup="false" Inherits="mivilio.CRM.Web.UserControls.UserViews" %>
<%@ Register TagPrefix="rad" Namespace="Telerik.WebControls" Assembly="RadControls" %>
<asp:Label id="_lblSelectView" runat="server" Translate="true" Text="View:" />
<rad:RadComboBox id="_ddlViews" runat="server" AutoPostBack="true" />
<asp:LinkButton id="_btnEditView" runat="server" Translate="true" Text="Edit" CausesValidation="false" />
|
<asp:LinkButton id="_btnCreateView" runat="server" Translate="true" Text="Create New View" CausesValidation="false" />
