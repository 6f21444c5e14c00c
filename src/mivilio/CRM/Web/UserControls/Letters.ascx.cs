/*
 * Alphabet filter bar with a link button for each letter A–Z plus one for all. Every click goes
 * through one command handler. It marks the chosen button as selected by disabling and recolouring
 * it, resets the others, and re-raises the click as SelectedLetterChanged. The host page must
 * subscribe to that event and filter by the command argument; the control applies no filter
 * itself.
 */
using System;
using System.Drawing;
using System.Web.UI;
using System.Web.UI.WebControls;


namespace mivilio.CRM.Web.UserControls {
  public class Letters : System.Web.UI.UserControl {
    protected System.Web.UI.WebControls.LinkButton hlAll;
    protected System.Web.UI.WebControls.LinkButton hlA;
    protected System.Web.UI.WebControls.LinkButton hlB;
    protected System.Web.UI.WebControls.LinkButton hlC;
    protected System.Web.UI.WebControls.LinkButton hlD;
    protected System.Web.UI.WebControls.LinkButton hlE;
    protected System.Web.UI.WebControls.LinkButton hlF;
    protected System.Web.UI.WebControls.LinkButton hlG;
    protected System.Web.UI.WebControls.LinkButton hlH;
    protected System.Web.UI.WebControls.LinkButton hlI;
    protected System.Web.UI.WebControls.LinkButton hlJ;
    protected System.Web.UI.WebControls.LinkButton hlK;
    protected System.Web.UI.WebControls.LinkButton hlL;
    protected System.Web.UI.WebControls.LinkButton hlM;
    protected System.Web.UI.WebControls.LinkButton hlN;
    protected System.Web.UI.WebControls.LinkButton hlO;
    protected System.Web.UI.WebControls.LinkButton hlP;
    protected System.Web.UI.WebControls.LinkButton hlQ;
    protected System.Web.UI.WebControls.LinkButton hlR;
    protected System.Web.UI.WebControls.LinkButton hlS;
    protected System.Web.UI.WebControls.LinkButton hlT;
    protected System.Web.UI.WebControls.LinkButton hlU;
    protected System.Web.UI.WebControls.LinkButton hlV;
    protected System.Web.UI.WebControls.LinkButton hlW;
    protected System.Web.UI.WebControls.LinkButton hlX;
    protected System.Web.UI.WebControls.LinkButton hlY;
    protected System.Web.UI.WebControls.Label _lblAccountsCount;
    protected System.Web.UI.WebControls.LinkButton hlZ;

    /// <summary>
    /// Handlers are attached on every load, postbacks included, because delegate subscriptions are
    /// not kept between requests. Load runs before postback events are raised, so the wiring is in
    /// place before the click is dispatched.
    /// </summary>
    private void Page_Load(object sender, System.EventArgs e) {
      hlAll.Command += new CommandEventHandler(this._FilterStartWith_Command);
      hlA.Command += new CommandEventHandler(this._FilterStartWith_Command);
      hlB.Command += new CommandEventHandler(this._FilterStartWith_Command);
      hlC.Command += new CommandEventHandler(this._FilterStartWith_Command);
      hlD.Command += new CommandEventHandler(this._FilterStartWith_Command);
      hlE.Command += new CommandEventHandler(this._FilterStartWith_Command);
      hlF.Command += new CommandEventHandler(this._FilterStartWith_Command);
      hlG.Command += new CommandEventHandler(this._FilterStartWith_Command);
      hlH.Command += new CommandEventHandler(this._FilterStartWith_Command);
      hlI.Command += new CommandEventHandler(this._FilterStartWith_Command);
      hlJ.Command += new CommandEventHandler(this._FilterStartWith_Command);
      hlK.Command += new CommandEventHandler(this._FilterStartWith_Command);
      hlL.Command += new CommandEventHandler(this._FilterStartWith_Command);
      hlM.Command += new CommandEventHandler(this._FilterStartWith_Command);
      hlN.Command += new CommandEventHandler(this._FilterStartWith_Command);
      hlO.Command += new CommandEventHandler(this._FilterStartWith_Command);
      hlP.Command += new CommandEventHandler(this._FilterStartWith_Command);
      hlQ.Command += new CommandEventHandler(this._FilterStartWith_Command);
      hlR.Command += new CommandEventHandler(this._FilterStartWith_Command);
      hlS.Command += new CommandEventHandler(this._FilterStartWith_Command);
      hlT.Command += new CommandEventHandler(this._FilterStartWith_Command);
      hlU.Command += new CommandEventHandler(this._FilterStartWith_Command);
      hlV.Command += new CommandEventHandler(this._FilterStartWith_Command);
      hlW.Command += new CommandEventHandler(this._FilterStartWith_Command);
      hlX.Command += new CommandEventHandler(this._FilterStartWith_Command);
      hlY.Command += new CommandEventHandler(this._FilterStartWith_Command);
      hlZ.Command += new CommandEventHandler(this._FilterStartWith_Command);
    }

    #region Web Form Designer generated code
    override protected void OnInit(EventArgs e) {
      //
      // CODEGEN: This call is required by the ASP.NET Web Form Designer.
      //
      InitializeComponent();
      base.OnInit(e);
    }
    
    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent() {    
      this.Load += new System.EventHandler(this.Page_Load);
    }
    #endregion

    /// <summary>
    /// Subscribers receive the original command arguments, so CommandArgument carries the letter,
    /// or an empty string for the all button.
    /// </summary>
    public delegate void LetterChangedHandler(object sender, CommandEventArgs e);
    public event LetterChangedHandler SelectedLetterChanged;

    /// <summary>
    /// Raises SelectedLetterChanged with this control as sender; does nothing when no handler is
    /// attached.
    /// </summary>
    protected void OnSelectedLetterChanged(CommandEventArgs e)
    {
    	if (SelectedLetterChanged != null)
    		SelectedLetterChanged(this, e);
    }

  	protected void _FilterStartWith_Command(object sender, CommandEventArgs e) 
  	{
  	  // An empty argument selects the all button. Otherwise the button is found by name; for
  	  // example, argument "K" gives "hlK". An argument with no matching control leaves nothing
  	  // selected.
  	  string commandArg = e.CommandArgument.ToString();
  	  LinkButton linkStartWith = null;
  	  if (commandArg.Length == 0)
  	    linkStartWith = hlAll;
  	  else
  	  {
  	    Control c = this.FindControl("hl" + commandArg);
  	    if (c != null)
  	      linkStartWith = (LinkButton) c;
  	  }
  	  // Every button is first re-enabled and given its default colour, so only one button at a
  	  // time shows as selected.
  	  foreach (LinkButton link in new LinkButton[] { hlAll, hlA, hlB, hlC, hlD, hlE, hlF, hlG, hlH, hlI, hlJ, hlK, hlL, hlM, hlN, hlO, hlP, hlQ, hlR, hlS, hlT, hlU, hlV, hlW, hlX, hlY, hlZ })
  	  {
  	    link.Enabled = true;
  	    link.ForeColor = Color.Empty;
  	  }
  	  if (linkStartWith != null)
  	  {
  	    // Disabling the selected button stops it from being clicked again. Enabled is kept in view
  	    // state, so the mark survives later postbacks until another letter is chosen. The colour
  	    // is built from three hex components.
  	    linkStartWith.Enabled = false;
  	    linkStartWith.ForeColor = Color.FromArgb(
  	      Convert.ToInt32("B0", 16),
  	      Convert.ToInt32("BD", 16),
  	      Convert.ToInt32("DF", 16)
  	      );      
  	  }
  	  // Raised after the selection state is updated, even when no button matched the argument.
  	  OnSelectedLetterChanged(e);
  	}

    private void _DisableStartWithLink(string startWith) {
    }
    
  }
}
