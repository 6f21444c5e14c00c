// Client side of the RadWindowManager stand-in (stubs/Telerik/Window): window.radopen(url, name) opens a
// browser popup sized from the RadWindow registered under name, and runs its OnClientClose when the
// popup closes.
var RadWindowNamespace = {
	Managers: [],
	Windows: {},

	CreateManager: function (settings) {
		RadWindowNamespace.Managers.push(settings);
		return settings;
	},

	RegisterWindow: function (settings) {
		RadWindowNamespace.Windows[settings.Name] = settings;
	},

	Call: function (handler, popup) {
		if (!handler)
			return;
		if (handler.indexOf("javascript:") == 0)
			eval(handler.substring(11));
		else if (typeof window[handler] == "function")
			window[handler](popup);
		else
			eval(handler);
	}
};

window.radopen = function (url, name) {
	var manager = RadWindowNamespace.Managers.length > 0 ? RadWindowNamespace.Managers[0] : {};
	var settings = RadWindowNamespace.Windows[name] || manager;
	var width = parseInt(settings.Width) || 600;
	var height = parseInt(settings.Height) || 400;
	var popup = window.open(url || "about:blank", name || "_blank", "width=" + width + ",height=" + height + ",resizable=yes,scrollbars=yes");
	var onClose = settings.OnClientClose || manager.OnClientClose;
	if (popup && onClose) {
		var timer = window.setInterval(function () {
			if (popup.closed) {
				window.clearInterval(timer);
				RadWindowNamespace.Call(onClose, popup);
			}
		}, 500);
	}
	return popup;
};
