<%@ Control Language="C#" AutoEventWireup="false" Inherits="mivilio.CRM.Web.UserControls.EventViewerUC" %>
<%@ Register TagPrefix="rad" Namespace="Telerik.WebControls" Assembly="RadControls" %>
<script type="text/javascript">
	function Calendar_ViewDay(y, m, d)
	{
		__doPostBack('<%= pnlCalendar.UniqueID %>', 'ViewDay?' + y + '?' + m + '?' + d);
	}
</script>
<table width="100%" cellspacing="0" cellpadding="4">
	<tr>
		<td><b><asp:Label id="lblCalendarTitle" runat="server" Translate="true" Text="Calendar" /></b></td>
		<td align="center">
			<asp:ImageButton id="lbtnPrevious" runat="server" ImageUrl="~/styles/default/media/but_previous.gif" AlternateText="&lt;" CausesValidation="false" />
			<asp:Label id="lblTimePeriod" runat="server" />
			<asp:ImageButton id="lbtnNext" runat="server" ImageUrl="~/styles/default/media/but_next.gif" AlternateText="&gt;" CausesValidation="false" />
			<asp:LinkButton id="lbtnThis" runat="server" CausesValidation="false" Text="This month" />
		</td>
		<td align="right">
			<asp:ImageButton id="ibtnOneDay" runat="server" AlternateText="Day" CausesValidation="false" />
			<asp:ImageButton id="ibtnOneWeek" runat="server" AlternateText="Week" CausesValidation="false" />
			<asp:ImageButton id="ibtnOneMonth" runat="server" AlternateText="Month" CausesValidation="false" />
			<asp:HyperLink id="hlkNewEvent" runat="server" NavigateUrl="~/addeditevent.aspx" Translate="true" Text="New Event" />
		</td>
	</tr>
</table>
<rad:RadAjaxPanel id="pnlCalendar" runat="server">
	<table width="100%" cellspacing="0" cellpadding="2">
		<tr id="gridHeader" runat="server">
			<td><asp:Label id="lblItemsHeader" runat="server" Translate="true" Text="Events and tasks" /></td>
		</tr>
	</table>
	<rad:RadCalendar id="cldMonthEvents" runat="server" />
	<asp:Repeater id="rptCurrentDay" runat="server">
		<HeaderTemplate><table width="100%" cellspacing="0" cellpadding="2"></HeaderTemplate>
		<ItemTemplate>
			<tr>
				<td width="20"><asp:Image id="imgIcon" runat="server" /></td>
				<td width="90"><asp:Label id="lblItem" runat="server" /></td>
				<td><asp:HyperLink id="hlkElement" runat="server" /></td>
			</tr>
		</ItemTemplate>
		<AlternatingItemTemplate>
			<tr>
				<td width="20"><asp:Image id="imgAltIcon" runat="server" /></td>
				<td width="90"><asp:Label id="lblAltItem" runat="server" /></td>
				<td><asp:HyperLink id="hlkAltElement" runat="server" /></td>
			</tr>
		</AlternatingItemTemplate>
		<FooterTemplate></table></FooterTemplate>
	</asp:Repeater>
	<asp:Repeater id="rptWeekDays" runat="server">
		<ItemTemplate>
			<div>
				<asp:LinkButton id="lbtnWeekDay" runat="server" CausesValidation="false" CommandName="ViewDay"
					CommandArgument='<%# ((DateTime)Container.DataItem).ToString("yyyy-MM-dd") %>'
					Text='<%# ShowDayDate((DateTime)Container.DataItem) %>' />
			</div>
			<asp:Repeater id="rptOneWeekDay" runat="server" OnItemDataBound="rptOneWeekDay_ItemDataBound">
				<HeaderTemplate><table width="100%" cellspacing="0" cellpadding="2"></HeaderTemplate>
				<ItemTemplate>
					<tr>
						<td width="20"><asp:Image id="imgOneWeekDayIcon" runat="server" /></td>
						<td width="90"><asp:Label id="lblOneWeekDayItem" runat="server" /></td>
						<td><asp:HyperLink id="hlkOneWeekDayElement" runat="server" /></td>
					</tr>
				</ItemTemplate>
				<AlternatingItemTemplate>
					<tr>
						<td width="20"><asp:Image id="imgAltOneWeekDayIcon" runat="server" /></td>
						<td width="90"><asp:Label id="lblAltOneWeekDayItem" runat="server" /></td>
						<td><asp:HyperLink id="hlkAltOneWeekDayElement" runat="server" /></td>
					</tr>
				</AlternatingItemTemplate>
				<FooterTemplate></table></FooterTemplate>
			</asp:Repeater>
			<asp:Label id="lblSpace" runat="server" Visible="false">&nbsp;</asp:Label>
		</ItemTemplate>
	</asp:Repeater>
</rad:RadAjaxPanel>
