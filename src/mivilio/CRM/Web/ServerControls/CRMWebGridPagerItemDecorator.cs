/*
 * Shows or hides a grid pager row. The row is hidden when the owning table view's pager style is
 * invisible, or when its own position (top or bottom) is switched off; otherwise it takes on the
 * pager style.
 */
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using mivilio.CRM.Web.UI;
using Telerik.WebControls;

namespace mivilio.CRM.Web.ServerControls {
  public class CRMWebGridPagerItemDecorator : GridItemDecorator {
    public CRMWebGridPagerItemDecorator(GridItem item) : base(item) {
    }

    public override void DecorateItem(GridTableView owner, GridColumn[] columnArray) 
    {
      if(owner.RenderPagerStyle.Visible == false)
      {
        base.Item.Visible=false;
        return;
      }

      base.Item.Visible=true;

      // The cast assumes the decorated item is a GridPagerItem. A top pager needs IsPagerOnTop and
      // a bottom pager needs IsPagerOnBottom.
      if(((GridPagerItem)base.Item).IsTopPager == true && owner.RenderPagerStyle.IsPagerOnTop == false)
      {
        base.Item.Visible=false;
      }
      else if(((GridPagerItem)base.Item).IsTopPager == false && owner.RenderPagerStyle.IsPagerOnBottom == false)
      {
        base.Item.Visible=false;
      }
      else
      {
        SetItemStyle(owner);
      
        if (base.Item != null && base.Item.Display == false) 
        {
          base.Item.Style["display"] = "none";
        }
      }
    }

    public override void SetItemStyle(GridTableView owner) 
    {
      base.Item.MergeStyle(owner.RenderPagerStyle);
    }
  }
}
