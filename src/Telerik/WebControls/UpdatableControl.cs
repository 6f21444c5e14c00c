/*
 * Keeps a target control ID in a private StateBag so it survives postbacks, and gives the designer
 * a list of candidate IDs for it. UpdatableControl implements IStateManager by forwarding to that
 * StateBag and wrapping the saved bag state in a one-element array. SetOwner links it to an
 * AjaxUpdateGroup, and the converter reads that group's owner. The converter walks the designer
 * container's components and offers the sorted UniqueIDs of the controls that qualify.
 */
namespace Telerik.WebControls {

	using System;
	using System.Web;
	using System.Web.UI;
	using System.ComponentModel;
	using System.Web.SessionState;
	using System.Web.UI.HtmlControls;
	using System.Collections;
	
	/// <summary>
	/// UpdatableControl is used to set a target ID/Control property to an AjaxPanel.
	/// </summary>
	public class UpdatableControl : IStateManager {
		/// <summary>
		/// Set through SetOwner; the converter reads owner.owner from here to find the owning
		/// control and its Site.
		/// </summary>
		internal AjaxUpdateGroup owner;

		StateBag statebag;
		bool marked;

		public UpdatableControl() {
			statebag = new StateBag();
		}

		/// <summary>
		/// Gets or sets ID of the control that needs to be updated within the AjaxPanel.
		/// </summary>
		[System.ComponentModel.TypeConverter( typeof(UpdatableControlTargetIDConverter) )]
		public string TargetID
		{
			get 
			{
				// An unset ID reads as an empty string rather than null.
				object key = ViewState[ "_ti" ];
				if ( key != null )
					return (string) key;
				return "";
			}

			set 
			{
				ViewState[ "_ti" ] = value;
			}
		}
		
		protected StateBag ViewState {
			get {
				return statebag;
			}
		}

		/// <summary>
		/// Expects the object[] built by SaveViewState, whose slot 0 holds the StateBag state.
		/// </summary>
		public void LoadViewState(object state) {
			if (state != null) {
				object[] data = (object[]) state;

				if (data[0] != null)
					((IStateManager)ViewState).LoadViewState(data[0]);
			}
		}

		/// <summary>
		/// Returns null when the bag has nothing to persist, so an untouched instance adds nothing
		/// to view state.
		/// </summary>
		public object SaveViewState(){

			object savedState = ((IStateManager)ViewState).SaveViewState();

			if (savedState != null) {
				object[] data = new object[1];

				data[0] = savedState;

				return data;
			} 
			
			return null;
		}

		/// <summary>
		/// The StateBag only records values set after tracking starts as changed, so those are what
		/// SaveViewState persists.
		/// </summary>
		public void TrackViewState()
		{
			marked = true;

			((IStateManager)ViewState).TrackViewState();
		}

		protected bool IsTrackingViewState{
			get {
				return marked;
			}
		}

		bool IStateManager.IsTrackingViewState {
			get {
				return IsTrackingViewState;
			}
		}

		void IStateManager.LoadViewState(object state) {
			LoadViewState( state );
		}

		object IStateManager.SaveViewState() {
			return SaveViewState();
		}

		void IStateManager.TrackViewState() {
			TrackViewState();
		}

		internal void SetOwner( AjaxUpdateGroup owner )
		{
			this.owner = owner;
		}

	}

	internal class UpdatableControlTargetIDConverter : StringConverter
	{
		public UpdatableControlTargetIDConverter()
		{
		}

		public override System.ComponentModel.TypeConverter.StandardValuesCollection GetStandardValues( System.ComponentModel.ITypeDescriptorContext context )
		{
			ISite objOwner = null;

			// if the owner of the AjaxPanel is null? 
			if ( ( context.Instance as UpdatableControl ).owner.owner == null )
				return null;

			RadMultipleUpdateAjaxControl owner = (context.Instance as UpdatableControl).owner.owner;

			if ( context.Instance is UpdatableControl )
			{
				// The owning control's Site gives access to the designer container whose
				// components are listed below.
				objOwner = ((Control)(context.Instance as UpdatableControl ).owner.owner).Site;
			}
			else if ( context.Instance is IComponent )
			{
				objOwner = ( context.Instance as IComponent ).Site;
			}
			else
			{
				throw new ArgumentException( "IComponent or UpdatableControl expected!" );
			}

			ArrayList list = new ArrayList();

			foreach ( IComponent objComponent in objOwner.Container.Components )
			{
				if (objComponent is Control)
				{
					Control ctlControl = (Control)(object) objComponent;
					string strID = (objComponent as Control).UniqueID;

					// Skips null IDs, the owner itself, the owner's direct children and any
					// AjaxUpdateGroup.
					if ( strID != null && strID != ((Control)owner).UniqueID && ( ctlControl.Parent != ((Control)(object) owner) ) && !( ctlControl is AjaxUpdateGroup ) )
					{
						// Both prefixes are six characters, so "ctl00$Label1" becomes "Label1".
						if (ctlControl.NamingContainer is UserControl && ( strID.StartsWith( "ctl00$" ) || strID.StartsWith( "_ctl0:" ) ))
						{
							strID = strID.Remove(0,6);
						}
						list.Add( string.Copy( strID ) );
					}
				}
			}

			list.Sort( Comparer.Default );

			object[] names = list.ToArray();
			return new System.ComponentModel.TypeConverter.StandardValuesCollection( names );
		}

		/// <summary>
		/// Returning false lets users type IDs that are not in the list.
		/// </summary>
		public override bool GetStandardValuesExclusive( System.ComponentModel.ITypeDescriptorContext context )
		{
			return false;
		}

		public override bool GetStandardValuesSupported( System.ComponentModel.ITypeDescriptorContext context )
		{
			return true;
		}
	}
}
