/*
 * Shows the golfer list for one scheduled round and lets users fill open slots by name, and
 * captains can also clear filled slots. On first load Page_Load decrypts the round Id, caches the
 * member type in ViewState, loads the header and logo, and stores the list in Session["dv"]. Every
 * request then rebuilds the grid from that cache. Both grid commands write through
 * Sp_InsertScheduledList, then re-query and rebuild.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Data.SqlClient;
using System.Drawing;

namespace VELDEVIA
{
    public class SRoundList : System.Web.UI.Page
    {
        protected string SHeader;
        protected string SLogo;
        protected HtmlImage imgLogo;
        protected DataGrid DgLeaderboard;

        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                var dalProcess = new DAL();

                // Without an Id the method returns before FormatGrid, so no grid is built on that
                // first load.
                if (Request.QueryString["Id"] == null)
                {
                    return;
                }

                // The member type is copied once, so every postback uses the value seen on first
                // load, and an empty string stands for a missing one.
                ViewState["MemberType"] = Session["MemberType"] == null ? "" : Session["MemberType"].ToString();

                ViewState["Id"] = GenFuncs.Decrypt(Request.QueryString["Id"].ToString());
                ScheduledRoundInformation();

                Session["dv"] = dalProcess.ExecuteDataview(Application["Conn"].ToString(), "Sp_Select_RoundList",
                    dalProcess.Pramz(ViewState["Id"].ToString()));
            }

            FormatGrid();
        }

        private void ScheduledRoundInformation()
        {
            try
            {
                var dalProcess = new DAL();

                var dr = dalProcess.OpenReader(Application["Conn"].ToString(), "Sp_Select_ScheduleRound",
                    dalProcess.Pramz(ViewState["Id"].ToString()));

                if (dr.Read())
                {
                    // The header is built from CourseName as read. If no row is found, both the
                    // header and the logo keep their earlier values.
                    SHeader = "Scheduled " + dr["CourseName"] + " Round.";

                    imgLogo.Src = dr["Logo"].ToString();
                }

                dr.Close();
            }
            catch (Exception ex)
            {
                throw;
            }
        }

        /// <summary>
        /// Cell 0 holds the hidden row Id for both commands. Delete passes an empty name, and Add
        /// passes the text typed into that row's box. Either way the list is reloaded so the grid
        /// shows the change at once.
        /// </summary>
        protected void DgLeaderboard_OnItemCommand(object source, DataGridCommandEventArgs e)
        {
            DAL dalProcess = new DAL();

            switch (e.CommandName)
            {
                case "delete":
                {
                    dalProcess.ExecuterWriter(Application["Conn"].ToString(), "Sp_InsertScheduledList",
                        dalProcess.Pramz("", e.Item.Cells[0].Text));

                    Session["dv"] = dalProcess.ExecuteDataview(Application["Conn"].ToString(), "Sp_Select_RoundList",
                        dalProcess.Pramz(ViewState["Id"].ToString()));
                    FormatGrid();
                    break;
                }
                case "add":
                {
                    // Finds the TextBox that AdditionalLinking added with ID "name". It exists
                    // because FormatGrid ran again in Page_Load before this event was raised.
                    var name = ((TextBox) e.Item.Cells[1].FindControl("name")).Text;
                    dalProcess.ExecuterWriter(Application["Conn"].ToString(), "Sp_InsertScheduledList",
                        dalProcess.Pramz(name, e.Item.Cells[0].Text));

                    Session["dv"] = dalProcess.ExecuteDataview(Application["Conn"].ToString(), "Sp_Select_RoundList",
                        dalProcess.Pramz(ViewState["Id"].ToString()));
                    FormatGrid();
                    break;
                }
            }
        }

        private void FormatGrid()
        {
            try
            {
                DAL dalProcess = new DAL();

                DgLeaderboard.Columns.Clear();
                DgLeaderboard.GridLines = GridLines.None;
                DgLeaderboard.AutoGenerateColumns = false;
                DgLeaderboard.AllowSorting = true;

                DgLeaderboard.Columns.Add(dalProcess.BoundColumnDetails("Id", "#"));
                DgLeaderboard.Columns[0].Visible = false;
                DgLeaderboard.Columns.Add(dalProcess.BoundColumnDetails("FullName", "Golfer"));
                DgLeaderboard.Columns.Add(dalProcess.BoundColumnDetails("", "Add"));
                DgLeaderboard.Columns.Add(dalProcess.BoundColumnDetails("", "Delete"));

                // For anyone who is not a captain, the Delete column at index 3 is hidden.
                if (ViewState["MemberType"].ToString() != "Captain")
                {
                    DgLeaderboard.Columns[3].Visible = false;
                }

                DgLeaderboard.DataSource = Session["dv"];
                DgLeaderboard.DataBind();

                // A missing stored index becomes page 0, and an index past the last page is
                // ignored.
                if (Session["Events_dgLeaderboard_Page"] != null ||
                    DgLeaderboard.PageCount > 0)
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

        /// <summary>
        /// Open rows get a name box in cell 1 and an Add button in cell 2. Filled rows are
        /// numbered, and for captains they get a delete button in cell 3. The button CommandNames
        /// "add" and "delete" match the cases in DgLeaderboard_OnItemCommand.
        /// </summary>
        private void AdditionalLinking()
        {
            try
            {
                var iNum = 1;
                foreach (TableRow row in DgLeaderboard.Items)
                {
                    ImageButton delete = new ImageButton()
                    {
                        ImageUrl = "\\images\\icon\\Delete.png",
                        Width = 30,
                        Height = 30,
                        CommandName = "delete"
                    };
                    Button sendbtn = new Button()
                    {
                        Text = "  Add  ",
                        CommandName = "add",
                        BackColor = Color.LightGreen
                    };
                    TextBox name = new TextBox()
                    {
                        BorderColor = Color.Black,
                        Width = 200,
                        ID = "name"
                    };
                    
                    // A row counts as open when its name cell is empty or holds &nbsp;.
                    if (row.Cells[1].Text == "" || row.Cells[1].Text == "&nbsp;")
                    {
                        row.Cells[1].Controls.Add(name);
                        row.Cells[2].Controls.Add(sendbtn);
                    }
                    else
                    {
                        if (ViewState["MemberType"].ToString() == "Captain")
                        {
                            row.Cells[3].Controls.Add(delete);
                        }

                        // Only filled rows are numbered. For example, filled, open and filled rows
                        // read "1." and "2.", and the open row has no number.
                        row.Cells[1].Text = (iNum++) + ". " + row.Cells[1].Text;
                    }
                }
            }
            catch (Exception)
            {
                throw;
            }
        }

        private string ConvertSortDirection(SortDirection sortDirection)
        {
            var newSortDirection = String.Empty;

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
    }
}
