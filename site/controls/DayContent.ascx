<%@ Control Language="C#" AutoEventWireup="false" Inherits="mivilio.CRM.Web.UserControls.DayContentControl" %>
<asp:HyperLink id="_hlkCurrentDay" runat="server" />
<asp:Repeater id="_rptDayContent" runat="server">
	<HeaderTemplate><table width="100%" cellspacing="0" cellpadding="1"></HeaderTemplate>
	<ItemTemplate>
		<tr>
			<td width="16"><asp:Image id="_imgIcon" runat="server" /></td>
			<td id="_tdEventIntervalCell" runat="server"><asp:Label id="_lblElement" runat="server" /></td>
			<td id="_tdViewElementCell" runat="server"><asp:HyperLink id="_hlkElement" runat="server" /></td>
		</tr>
	</ItemTemplate>
	<AlternatingItemTemplate>
		<tr>
			<td width="16"><asp:Image id="_imgAltIcon" runat="server" /></td>
			<td id="_tdAltEventIntervalCell" runat="server"><asp:Label id="_lblAltElement" runat="server" /></td>
			<td id="_tdAltViewElementCell" runat="server"><asp:HyperLink id="_hlkAltElement" runat="server" /></td>
		</tr>
	</AlternatingItemTemplate>
	<FooterTemplate></table></FooterTemplate>
</asp:Repeater>
