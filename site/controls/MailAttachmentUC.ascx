<%@ Control Language="C#" AutoEventWireup="false" Inherits="mivilio.CRM.Web.UserControls.MailAttachmentUC" %>
<asp:Image id="imgClip" runat="server" Visible="false" />
<asp:Label id="lblFileName" runat="server" />
<asp:LinkButton id="lbtnRemove" runat="server" CausesValidation="false" />
