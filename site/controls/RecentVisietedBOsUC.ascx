<%@ Control Language="C#" AutoEventWireup="false" Inherits="mivilio.CRM.Web.UserControls.RecentVisietedBOsUC" %>
<b><asp:Label id="lblTitle" runat="server" Translate="true" Text="Recent Items" /></b>
<asp:DataList id="dlRecent" runat="server" Width="100%">
	<ItemTemplate>
		<asp:Image id="_imgBOType" runat="server" />
		<a href='<%# ShowData(Container.DataItem, "BOViewLink") %>'><%# ShowData(Container.DataItem, "BOViewText") %></a>
	</ItemTemplate>
</asp:DataList>
