/*
 * Shows a league leaderboard. The first request decrypts the league Id from the query string and
 * keeps it, with the plain Type value, in ViewState. It then fills the header and logo from the
 * league row and caches the leaderboard rows in Session["dv"]. Every request, postbacks included,
 * rebuilds the grid from that cache. AdditionalLinking then writes rank positions with tie markers
 * into the first column and turns each golfer name into a link to the golfer rounds page.
 */
namespace VELDEVIA
{
    using System;
    using System.Web.UI;
    using System.Web.UI.WebControls;
    using System.Data.SqlClient;
    using System.Web.UI.HtmlControls;

    public class Leaderboard : Page
    {
        protected string SHeader;
        protected string SLogo;
        protected HtmlImage imgLogo;
        protected DataGrid DgLeaderboard;
    
        // Page Load Event
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                DAL cDal = new DAL();

                if (Request.QueryString["Id"] != null)
                {
                    // AdditionalLinking reads this on postbacks too, when the query string is no
                    // longer consulted.
                    ViewState["Id"] = GenFuncs.Decrypt(Request.QueryString["Id"].ToString());
                }

                if (Request.QueryString["Type"] != null)
                {
                    ViewState["Type"] = Request.QueryString["Type"].ToString();
                }

                // Both ViewState entries must exist by now, because LeagueInformation and the
                // leaderboard query call ToString on them. A request missing Id or Type therefore
                // fails before any data loads.
                LeagueInformation();
                Session["dv"] = cDal.ExecuteDataview( Application["Conn"].ToString(), "Sp_Select_Leaderboard",
                    cDal.Pramz(ViewState["Id"].ToString(), ViewState["Type"].ToString()));
            }

            FormatGrid();
        }     
        
        private void LeagueInformation()
        {
            try
            {
                DAL cDal = new DAL();
                SqlDataReader dr = cDal.OpenReader( Application["Conn"].ToString(), "Sp_Select_LeagueInformation",
                    cDal.Pramz(ViewState["Id"].ToString(), ViewState["Type"].ToString()));

                // Only the first row is used; with none, the header and logo keep their defaults.
                if (dr.Read())
                {
                    SHeader = Server.HtmlEncode(dr["Name"].ToString()) + " Leaderboard";
                    imgLogo.Src = dr["Logo"].ToString();
                }

                dr.Close();
            }
            catch (Exception ex)
            {
                throw;
            }
        }
      
        protected void DgLeaderboard_OnItemCommand(object source, DataGridCommandEventArgs e)
        {
 
        }
     
        #region (Events and Grid Format)       
     
        //Format Datagrid
        private void FormatGrid()
        {
            try
            {
                DAL cDal = new DAL();

                // AdditionalLinking reads cells by index, so this column order must be kept: 0
                // receives the rank, 1 the golfer name, 3 the points compared for ties, and 6 the
                // golfer Id used in the link.
                DgLeaderboard.AutoGenerateColumns = false;
                DgLeaderboard.Columns.Clear();
                DgLeaderboard.GridLines = GridLines.None;
                DgLeaderboard.AllowSorting = true;                

                DgLeaderboard.Columns.Add(cDal.BoundColumnDetails("", "#"));
                DgLeaderboard.Columns.Add(cDal.BoundColumnDetails("FullName", "Golfer"));
                DgLeaderboard.Columns.Add(cDal.BoundColumnDetails("Played", "Played"));
                DgLeaderboard.Columns.Add(cDal.BoundColumnDetails("Points", "Points"));
                DgLeaderboard.Columns.Add(cDal.BoundColumnDetails("avg", "Avg Points"));
                DgLeaderboard.Columns.Add(cDal.BoundColumnDetails("Birdies", "Birdies"));
                DgLeaderboard.Columns.Add(cDal.BoundColumnDetails("Id", "Id"));
                // The Id column is hidden but still bound, so its cell text is there for
                // AdditionalLinking to encrypt into the link.
                DgLeaderboard.Columns[6].Visible = false;
                DgLeaderboard.Columns.Add(cDal.BoundColumnDetails("", ""));

                DgLeaderboard.DataSource = Session["dv"];
                DgLeaderboard.DataBind();

                // A stored page index is applied only when it is within range, and a missing
                // Session value converts to 0. Example: a stored 3 with PageCount 2 gives 3 <= 1,
                // which is false, so the grid stays on its current page.
                if (Session["Events_dgLeaderboard_Page"] != null || DgLeaderboard.PageCount > 0)
                {
                    if (Convert.ToInt32(Session["Events_dgLeaderboard_Page"]) <= DgLeaderboard.PageCount - 1)
                    {
                        DgLeaderboard.CurrentPageIndex = Convert.ToInt32(Session["Events_dgLeaderboard_Page"]);
                        DgLeaderboard.DataBind();
                    }
                }

                AdditionalLinking();
            }
            catch (Exception)
            {
                throw;
            }
        }
        private void AdditionalLinking()
        {
            try
            {
                // count is the position shown and rank holds the previous row's points text. skip
                // is the number of rows seen so far while a tie is running, so the next new score
                // is placed at skip+1. tiec marks that the current tie already has a repeated row.
                int count = 0;
                string rank = "";
                int skip = 0;
                string tiec = "";

                //Additional link to the text fields & controls
                foreach (TableRow oRow in DgLeaderboard.Items)
                {
                    HyperLink Info = new HyperLink();
                    // Rows are compared only by the text of the Points cell. With points 30, 30,
                    // 28, 28, 28, 25 the positions come out 1., T1., 3., T3., T3., 6. The second
                    // 30 sets skip to 2, so 28 becomes 3; the third 28 raises skip to 5, so 25
                    // becomes 6. The first row of a tie keeps its plain number.
                    if (rank != oRow.Cells[3].Text)
                    {
                        if (skip !=0)
                        {
                            count = skip+1;
                        }
                        else
                        {
                            count = count + 1;
                        }                      
                        oRow.Cells[0].Text = Convert.ToString(count) + ".";
                        rank = oRow.Cells[3].Text;
                        tiec = "";
                        skip = 0;
                    }
                    else
                    {
                        oRow.Cells[0].Text = "T" + Convert.ToString(count) + ".";
                        if (tiec=="")
                        {
                            skip = count + 1;
                        }
                        else
                        {
                            skip = skip + 1;
                        }
                       
                        tiec = "T";
                    }  
                    // Once a control is added, the cell renders its controls instead of its Text,
                    // so the link replaces the plain name.
                    Info.Text = oRow.Cells[1].Text +" >";
                    // The golfer Id, the league Id and a fixed "0" user Id are each encrypted
                    // before being put in the query string.
                    Info.NavigateUrl = "http://www.golfleague.example/GolferRounds.aspx?Id=" + GenFuncs.Encrypt(oRow.Cells[6].Text) +
                                       "&LId=" + GenFuncs.Encrypt(ViewState["Id"].ToString()) + "&UserId=" + GenFuncs.Encrypt("0");
                    oRow.Cells[1].Controls.Add(Info);                 
                }
            }
            catch (Exception)
            {
                throw;
            }
        }
        //Convert the sort direction to a string value for ordering by
        private string ConvertSortDirection(SortDirection sortDirection)
        {
            // Maps Ascending to "ASC" and Descending to "DESC"; any other value returns the empty
            // string.
            string newSortDirection = String.Empty;

            switch (sortDirection)
            {
                case SortDirection.Ascending:
                    newSortDirection = "ASC";
                    break;
                case SortDirection.Descending:
                    newSortDirection = "DESC";
                    break;
            }
            return newSortDirection;
        }
        #endregion
    }
}
