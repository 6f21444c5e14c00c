/*
 * Template for an empty grid: each instantiation adds to the container a label holding the parent
 * grid's "_lblNoItems.Text" resource, indented and in italics. The constructor rejects a null
 * parent.
 */
namespace mivilio.CRM.Web.ServerControls
{
  using System;
  using System.Web;
  using System.Web.UI;
  using System.Web.UI.WebControls;
  using mivilio.CRM.Web.UI;

  public class belnoNiaEmptyGrid : ITemplate 
  {
    private Label cell;

    private CRMWebGrid _parent;

    public belnoNiaEmptyGrid(CRMWebGrid parent) 
    {
       if (parent == null)
        throw new ArgumentNullException("parent");

       cell = null;
       _parent = parent;

    }

    void ITemplate.InstantiateIn(Control container)
    {
       
       cell = new Label();
       cell.Text = String.Format("<i><span class=\"labelNoItems\">&nbsp;&nbsp;{0}</span></i>", _parent.Resources.GetString("_lblNoItems.Text"));
       container.Controls.Add(cell);
    }



  }
}
