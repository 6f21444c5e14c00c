namespace mivilio.CRM.Web.UserControls
{
	/// <summary>
	/// The mode in which to display objects.
	/// </summary>
    public enum ViewBODisplayMode
    {
        /// <summary>
        /// Normal is 0, so it is the default display mode.
        /// </summary>
        Normal,
        PrintPreview
	}

    public delegate void ReloadBO();
}
