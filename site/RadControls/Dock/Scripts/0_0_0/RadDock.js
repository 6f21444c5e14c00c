// Client side of RadDockingManager (004) in its plainest form: the manager and the registration
// functions its init scripts call. The boxes stay where the server renders them (no dragging).
var RadDockNamespace = {};

RadDockNamespace.RadDockingManager = function (dockEnabled, zones, objects) {
	this.DockingZones = [];
	this.DockableObjects = [];
};

RadDockNamespace.RadDockingManager.prototype.RegisterDockingZone = function (zone) {
	this.DockingZones.push(zone);
};

RadDockNamespace.RadDockingManager.prototype.RegisterDockableObject = function (dockableObject) {
	this.DockableObjects.push(dockableObject);
};
