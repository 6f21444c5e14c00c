// Client side of the RadAjax stand-in (stubs/Telerik/Ajax) in its plainest form. The controls run with
// EnableAJAX off and post back normally, so the loading panels (AjaxLoadingPanel) are only registered.
var RadAjaxNamespace = {
	LoadingPanels: {},

	AddPanel: function (settings) {
		RadAjaxNamespace.LoadingPanels[settings.ClientID] = settings;
	}
};
