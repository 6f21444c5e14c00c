<%@ Control Language="C#" AutoEventWireup="false" Inherits="mivilio.CRM.Web.Controls.ImportDataGridHeader" %>
<asp:Label id="lblText" runat="server" /><br />
<asp:DropDownList id="ddlElements" runat="server" />
