/*
 * Replaces the DataGrid's built-in pager with four image icons for the first, previous, next and
 * last page. Each time a pager row is created, its cell is emptied and refilled. On the first page
 * the first and previous icons are plain images with no link, and on the last page the next and
 * last icons are. Otherwise each image sits in a LinkButton, and OnItemCommand turns its command
 * name into a PageIndexChanged event carrying the target index. The grid never sets
 * CurrentPageIndex itself, so the page's PageIndexChanged handler must apply NewPageIndex and
 * rebind.
 */
using System.Drawing;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

namespace mivilio.CRM.Web.ServerControls
{
    public class CustomDataGrid : DataGrid
    {
        protected override void OnItemCreated(DataGridItemEventArgs e)
        {
            // The pager is rebuilt before base.OnItemCreated, so ItemCreated handlers already see
            // the new icons. This also runs when items are recreated on postback, which puts the
            // LinkButtons back in place to raise their commands.
            if (e.Item.ItemType == ListItemType.Pager)
                BuildNewPager(e.Item);

            base.OnItemCreated(e);
        }

        protected override void OnItemCommand(DataGridCommandEventArgs e)
        {
            // The four pager commands are handled here and return early, so base.OnItemCommand is
            // skipped and ItemCommand handlers never see them. Example: on page index 2 of 5
            // pages, Prev asks for index 1, Next for 3 and Last for 4.
            switch (e.CommandName)
            {
                case "First":
                    OnPageIndexChanged(new DataGridPageChangedEventArgs(e.CommandSource, 0));
                    return;
                case "Prev":
                    OnPageIndexChanged(new DataGridPageChangedEventArgs(e.CommandSource, CurrentPageIndex - 1));
                    return;
                case "Next":
                    OnPageIndexChanged(new DataGridPageChangedEventArgs(e.CommandSource, CurrentPageIndex + 1));
                    return;
                case "Last":
                    OnPageIndexChanged(new DataGridPageChangedEventArgs(e.CommandSource, PageCount - 1));
                    return;
            }

            base.OnItemCommand(e);
        }

        private void BuildNewPager(DataGridItem oldPager)
        {
            TableRow row = (TableRow)oldPager;
            // Removes the default pager content; only Cells[0] is used, which is the single cell a
            // DataGrid pager row holds.
            row.Cells[0].Controls.Clear();

            // we will prepare icons pager
            if (this.CurrentPageIndex == 0)
            {
                // On the first page, the first and previous icons are added as plain images
                // without a link, so neither can post back an index below 0.
                System.Web.UI.WebControls.Image image = new System.Web.UI.WebControls.Image();
                image.BorderWidth = new Unit(0);			
                image.ImageUrl = ResolveUrl("~/styles/default/media/first_dis.gif");
                image.AlternateText = " |< ";
                row.Cells[0].Controls.Add(image);
            }
            else
            {
                System.Web.UI.WebControls.Image image = new System.Web.UI.WebControls.Image();
                image.BorderWidth = new Unit(0);
                image.ImageUrl = ResolveUrl("~/styles/default/media/but_first.gif");
                image.AlternateText = " |< ";
                LinkButton lnk = new LinkButton();
                lnk.Controls.Add(image);
                lnk.CommandName = "First";
                // CausesValidation is off, so paging posts back even when validators elsewhere on
                // the page fail.
                lnk.CausesValidation = false;
                row.Cells[0].Controls.Add(lnk);						
            }
            
            // Non-breaking spaces keep the four icons apart.
            row.Cells[0].Controls.Add(new LiteralControl("&nbsp;"));
            if (this.CurrentPageIndex == 0)
            {
                System.Web.UI.WebControls.Image image = new System.Web.UI.WebControls.Image();
                image.BorderWidth = new Unit(0);			
                image.ImageUrl = ResolveUrl("~/styles/default/media/previous_dis.gif");
                image.AlternateText = " << ";
                row.Cells[0].Controls.Add(image);
            }
            else
            {
                System.Web.UI.WebControls.Image image = new System.Web.UI.WebControls.Image();
                image.BorderWidth = new Unit(0);			
                image.ImageUrl = ResolveUrl("~/styles/default/media/but_previous.gif");
                image.AlternateText = " << ";
                LinkButton lnk = new LinkButton();
                lnk.Controls.Add(image);
                lnk.CommandName = "Prev";
                lnk.CausesValidation = false;

                row.Cells[0].Controls.Add(lnk);			
            }
            
            row.Cells[0].Controls.Add(new LiteralControl("&nbsp;"));
            // The last page is index PageCount - 1: with PageCount 5 that is index 4, where next
            // and last become plain images. With a single page, index 0 is both first and last, so
            // none of the four icons has a link.
            if (this.CurrentPageIndex == this.PageCount - 1)
            {
                System.Web.UI.WebControls.Image image = new System.Web.UI.WebControls.Image();
                image.BorderWidth = new Unit(0);			
                image.ImageUrl = ResolveUrl("~/styles/default/media/next_dis.gif");
                image.AlternateText = " >> ";
                row.Cells[0].Controls.Add(image);
            }
            else
            {
                System.Web.UI.WebControls.Image image = new System.Web.UI.WebControls.Image();
                image.BorderWidth = new Unit(0);			
                image.ImageUrl = ResolveUrl("~/styles/default/media/but_next.gif");
                image.AlternateText = " >> ";
                LinkButton lnk = new LinkButton();
                lnk.Controls.Add(image);
                lnk.CommandName = "Next";
                lnk.CausesValidation = false;

                row.Cells[0].Controls.Add(lnk);
            }

            row.Cells[0].Controls.Add(new LiteralControl("&nbsp;"));
            if (this.CurrentPageIndex == this.PageCount - 1)
            {
                System.Web.UI.WebControls.Image image = new System.Web.UI.WebControls.Image();
                image.BorderWidth = new Unit(0);			
                image.ImageUrl = ResolveUrl("~/styles/default/media/last_dis.gif");
                image.AlternateText = " >| ";
                row.Cells[0].Controls.Add(image);
            }
            else
            {
                System.Web.UI.WebControls.Image image = new System.Web.UI.WebControls.Image();
                image.BorderWidth = new Unit(0);			
                image.ImageUrl = ResolveUrl("~/styles/default/media/but_last.gif");
                image.AlternateText = " >| ";
                LinkButton lnk = new LinkButton();
                lnk.Controls.Add(image);
                lnk.CommandName = "Last";
                lnk.CausesValidation = false;
                row.Cells[0].Controls.Add(lnk);
            }
        }
    }
}
