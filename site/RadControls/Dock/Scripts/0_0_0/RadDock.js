// Client side of RadDockingManager (004) in its plainest form: the manager and the registration
// functions its init scripts call. The boxes stay where the server renders them (no dragging): a click on a
// box picks it, a click on a docking zone docks it there, as a drop would: the zone's state field names the box
// and the box's OnClientDock function is called with { Id: <the box's client id> }.
var RadDockNamespace = {};

RadDockNamespace.RadDockingManager = function (dockEnabled, zones, objects) {
	this.DockingZones = [];
	this.DockableObjects = [];
	this.Picked = null;
};

// zone: [clientID, type, dockEnabled, highlightedStyle, ID, hiddenInputID, fixedSizeMode]
RadDockNamespace.RadDockingManager.prototype.RegisterDockingZone = function (zone) {
	this.DockingZones.push(zone);
	var manager = this, element = document.getElementById(zone[0]);
	if (element)
		element.onclick = function () { manager.Dock(zone); };
};

// dockableObject: [clientID, ID, hiddenInputID, onClientDock]
RadDockNamespace.RadDockingManager.prototype.RegisterDockableObject = function (dockableObject) {
	this.DockableObjects.push(dockableObject);
	var manager = this, element = document.getElementById(dockableObject[0]);
	if (element)
		element.onclick = function (e) {
			e = e || window.event;
			e.cancelBubble = true;
			if (e.stopPropagation) e.stopPropagation();
			if (manager.Picked) document.getElementById(manager.Picked[0]).style.outline = "";
			manager.Picked = dockableObject;
			element.style.outline = "2px solid #fbd7af";
		};
};

RadDockNamespace.RadDockingManager.prototype.Dock = function (zone) {
	var dockableObject = this.Picked;
	if (!dockableObject)
		return;
	this.Picked = null;
	document.getElementById(zone[5]).value = dockableObject[1];
	if (dockableObject[3] && window[dockableObject[3]])
		window[dockableObject[3]]({ Id: dockableObject[0] });
};
