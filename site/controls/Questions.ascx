<%@ Control Language="C#" AutoEventWireup="false" Inherits="mivilio.CRM.Web.UserControls.Questions" %>
<table width="100%" cellspacing="0" cellpadding="2">
	<tr>
		<td><b><asp:Label id="lblQuestions" runat="server" Translate="true" Text="Questions" /></b></td>
		<td align="right"><asp:Button id="_btnAddQuestion" runat="server" Translate="true" Text="New Question" CssClass="button" CausesValidation="false" /></td>
	</tr>
</table>
<asp:DataGrid id="_dgQuestions" runat="server" AutoGenerateColumns="false" Width="100%">
	<Columns>
		<asp:HyperLinkColumn HeaderText="Question" DataTextField="Subject" DataNavigateUrlField="UniqueID" DataNavigateUrlFormatString="~/viewQuestion.aspx?id={0}" />
		<asp:BoundColumn HeaderText="Type" DataField="Type" />
		<asp:BoundColumn HeaderText="Answers" DataField="Description" />
	</Columns>
</asp:DataGrid>
