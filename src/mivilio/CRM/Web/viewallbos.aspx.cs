/*
 * Lists the open activities, closed activities or cases attached to one business object in a grid
 * that supports paging and delete. The "at" request value picks the list and sets the grid's
 * column view on every request, while "bot" and "boid" name the parent object's class and id. On
 * the first request the caption shows the parent's image, type label and a link to it, and then
 * the grid is rebound. The grid's NeedDataSource handler reads the chosen collection off the
 * parent by property name, and its Delete handler removes the selected rows and rebinds.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using mivilio.CRM.Data;
using mivilio.CRM.Data.View;
using mivilio.CRM.Web.ServerControls;
using mivilio.CRM.Web.utils;

namespace mivilio.CRM.Web
{
	public class ViewAssignedBOsPage : mivilio.CRM.Web.UI.alsaLixPage
	{
		protected System.Web.UI.WebControls.Label _lblBusinessObjectType;
		protected System.Web.UI.WebControls.HyperLink _lblBusinessObjectName;
		
		protected System.Web.UI.WebControls.HyperLink _hlkEdit;
		protected System.Web.UI.WebControls.ImageButton _ibtDel;
		protected System.Web.UI.WebControls.HyperLink hlView;
		protected System.Web.UI.WebControls.Image _imgBusinessObject;
		protected System.Web.UI.WebControls.Label _lblViewAssignedBOsType;

		protected System.Web.UI.WebControls.Label _lblBOs;
		/// <summary>
		/// Rows per grid page, applied on the first request.
		/// </summary>
		private const int DataGridSize = 15;
		protected mivilio.CRM.Web.ServerControls.CRMWebGrid _dgBOs;

		private void Page_Load(object sender, System.EventArgs e)
		{
			if (!User.Identity.IsAuthenticated)
				Response.Redirect("./user/logon.aspx");
			
			// CreateBOGrid runs before the postback check, so the grid's DataView is set on
			// postbacks as well.
			string ViewType =  Request["at"];
			CreateBOGrid(ViewType);
			if(!IsPostBack)
			{
				//Get BO Type and ID from Property
				string objType = Request["bot"];
				string objID = Request["boid"];
				BusinessObject objIDo = null;

				_dgBOs.PageSize = DataGridSize;

				//show BO Image and Name in Caption
				if ((objType!=null) && (objID != null) && (objType != "") && (objID != ""))
				{
					// The type name from the request gets the "mivilio.CRM.Data." prefix, e.g.
					// bot=Account resolves "mivilio.CRM.Data.Account".
					objIDo = BusinessObject.GetBusinessObject(User, "mivilio.CRM.Data." + objType, objID);
					// Event and Task objects skip the view-rights check.
					if (!(objIDo is Event) && !(objIDo is Task))
						UserActions.CheckCanView(User, objIDo);
					
					if (objIDo != null)
					{
						string strBOType = null;
						string _BOImageSource = CommonFunctions.getBOImageBig(objIDo.GetType());
						
						// The runtime class name picks the resource key for the caption; any class
						// outside these six leaves an empty label and alternate text.
						switch (objIDo.GetType().Name)
						{ 
							case "Account": 
								strBOType = Resources.GetString("ViewAccountPage._lblAccount.Text");
								break; 
							case "Contact": 
								strBOType = Resources.GetString("ViewContactPage._lblContact.Text");
								  
								break; 
							case "Lead":
								strBOType = Resources.GetString("ViewLeadPage._lblLead.Text");
								  
								break; 
							case "Campaign": 
								strBOType = Resources.GetString("ViewCampaignPage.lblCampaign.Text");
								  
								break; 

							case "Case": 
								strBOType = Resources.GetString("ViewCasePage._lblCase.Text");
								  
							break; 
							case "Opportunity": 
								strBOType = Resources.GetString("ViewOpportunityPage._lblOpportunity.Text");
								break; 
							default: 
								strBOType = ""; 
								break; 
						}

						_imgBusinessObject.AlternateText = strBOType;
						_imgBusinessObject.ImageUrl =  _BOImageSource;
						_lblBusinessObjectType.Text = strBOType;
						_lblBusinessObjectName.Text = objIDo.DisplayName;
						// The name links to the object's own view page built by
						// ViewTaskPage.BuildViewBOUrl.
						_lblBusinessObjectName.NavigateUrl = ViewTaskPage.BuildViewBOUrl(objIDo);
						
					}
				}
				// Rebinds the grid, whose rows come from the NeedDataSource handler.
				_dgBOs.Rebind();
			}
			
			
		}

		#region Web Form Designer generated code
		override protected void OnInit(EventArgs e)
		{
			//
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			//
			InitializeComponent();
			// Grid events are subscribed in OnInit on every request, so postback events such as
			// Delete find a handler.
			_dgBOs.Delete += new IDsDelegate(_dgBOs_Delete);
			_dgBOs.NeedDataSource += new Telerik.WebControls.GridNeedDataSourceEventHandler(_dgBOs_NeedDataSource);
			base.OnInit(e);
		}
		
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{    
			this.Load += new System.EventHandler(this.Page_Load);

		}
		#endregion


	

		/// <summary>
		/// Builds a Report for the user and has UserViewCreator fill its view by entity type: Task
		/// for both activity lists and Case for cases. An "at" value outside the three constants
		/// leaves the report as constructed, and its View is still given to the grid.
		/// </summary>
		private void CreateBOGrid(string AssignedBOs)
		{
			

			Report v = new Report(User);

			switch (AssignedBOs)
			{
					
				case ViewAssignedBOsPage.AssignedBOsType.OpenActivites:
					
					_lblBOs.Text = Resources.GetString("ActivityOpen._lblOpenActivities.Text");
					_lblViewAssignedBOsType.Text = Resources.GetString("ViewAssignedBOs.ViewAllOpenActivities");
					UserViewCreator.CreateSearchView(typeof(Task), null, v);
					break;
				case ViewAssignedBOsPage.AssignedBOsType.ClosedActivities:
					
					_lblBOs.Text = Resources.GetString("ActivityHistory.lblActivityHistory.Text");
					_lblViewAssignedBOsType.Text = Resources.GetString("ViewAssignedBOs.ViewAllClosedActivities");
					UserViewCreator.CreateSearchView(typeof(Task), null, v);
					break;
				case ViewAssignedBOsPage.AssignedBOsType.Cases:
					
					_lblBOs.Text = Resources.GetString("AssignedCases._lblCases.Text");
					_lblViewAssignedBOsType.Text = Resources.GetString("ViewAssignedBOs.ViewAllCases");
					UserViewCreator.CreateSearchView(typeof(Case), null, v);
					break;

			}
			_dgBOs.DataView = v.View;
		
		}
		/// <summary>
		/// Returns the parent's collection named by "at", read through
		/// BusinessObject.InvokeProperty. It returns null when the type or id is missing, the
		/// object isn't found, or "at" matches none of the three constants. The result is cast to
		/// ICollection, so the property must return a collection type.
		/// </summary>
		private System.Collections.ICollection GetBOCollection()
		{
			//Get BO Type and ID from Property
			string objType = Request["bot"];
			string objID = Request["boid"];
			string ViewType =  Request["at"];
			BusinessObject objIDo = null;
			object objPropCollection = null;

			if ((objType!=null) && (objID != null) && (objType != "") && (objID != ""))
			{
				objIDo = BusinessObject.GetBusinessObject(User, "mivilio.CRM.Data." + objType, objID);
			
				if (objIDo != null)
				{
					switch (ViewType)
					{
						case ViewAssignedBOsPage.AssignedBOsType.OpenActivites:
							objPropCollection = BusinessObject.InvokeProperty(objIDo, "OpenActivities", false);
							break;
						case ViewAssignedBOsPage.AssignedBOsType.ClosedActivities:
							objPropCollection = BusinessObject.InvokeProperty(objIDo, "CompletedActivities", false);
							break;
						case ViewAssignedBOsPage.AssignedBOsType.Cases:
							objPropCollection = BusinessObject.InvokeProperty(objIDo, "Cases", false);
							break;
					}
					
				}
			}
			return (System.Collections.ICollection) objPropCollection;
		}
		private void _dgBOs_NeedDataSource(object source, Telerik.WebControls.GridNeedDataSourceEventArgs e)
		{
			_dgBOs.DataSource = GetBOCollection();
		}

		/// <summary>
		/// Deletes only when IDs were passed and the parent object resolves from the request; the
		/// grid is rebound in every case.
		/// </summary>
		private void _dgBOs_Delete(string[] uniqueIDs)
		{
			if ((uniqueIDs != null) && (uniqueIDs.Length > 0))
			{
				//Get BO Type and ID from Property
				string objType = Request["bot"];
				string objID = Request["boid"];
				string ViewType =  Request["at"];
				BusinessObject objIDo = null;

				if ((objType!=null) && (objID != null) && (objType != "") && (objID != ""))
				{
					objIDo = BusinessObject.GetBusinessObject(User, "mivilio.CRM.Data." + objType, objID);

					if (objIDo != null)
					{
						switch (ViewType)
						{
							case ViewAssignedBOsPage.AssignedBOsType.OpenActivites:
							case ViewAssignedBOsPage.AssignedBOsType.ClosedActivities:
								// Each id is passed to both Task.Remove and Event.Remove; the loop
								// doesn't look up which kind of activity the id belongs to.
								for (int i = 0; i < uniqueIDs.Length; i++)
								{
									Task.Remove(User, uniqueIDs[i]);
									Event.Remove(User, uniqueIDs[i]);
								}
								break;
							case ViewAssignedBOsPage.AssignedBOsType.Cases:
								for (int i = 0; i < uniqueIDs.Length; i++)
									Case.Remove(User, uniqueIDs[i]);
								break;
						}
					}
				}
			}
			_dgBOs.Rebind();
		}
		/// <summary>
		/// String values for the "at" request parameter; the switches compare them
		/// case-sensitively, so "Cases" matches none of them.
		/// </summary>
		protected sealed class AssignedBOsType
		{
			public const string OpenActivites = "openActivities";
			public const string ClosedActivities = "closedActivities";
			public const string Cases = "cases";
		}
	}
}
