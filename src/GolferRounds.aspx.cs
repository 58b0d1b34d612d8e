/*
 * Lists one golfer's rounds in one league and lets captains delete them. On first load Page_Load
 * decrypts the golfer Id and league Id from the query into ViewState and caches the rounds
 * DataView in Session["dv"]. On every request it rebuilds the grid from that cache and reloads the
 * league name and logo into SHeader and SLogo. Deleting a row calls Sp_Delete_Round, then
 * re-queries and rebuilds the grid.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Data.SqlClient;

namespace VELDEVIA
{
    public class GolferRounds : System.Web.UI.Page
    {
        protected string SHeader;
        protected string SLogo;
        protected DataGrid DgRounds;

        protected void Page_Load(object sender, EventArgs e)
        {
            // The encrypted UserId query value is used only when the session has none, so it never
            // replaces an existing session user.
            if (Request.QueryString["UserId"] != null && Session["UserId"] == null)
            {
                Session["UserId"] = GenFuncs.Decrypt(Request.QueryString["UserId"].ToString());
            }

            if (Session["UserId"] == null)
            {
                Response.Redirect("login.aspx");
            }

            if (!IsPostBack)
            {
                var dalProcess = new DAL();
                if (Request.QueryString["Id"] != null)
                {
                    ViewState["Id"] = GenFuncs.Decrypt(Request.QueryString["Id"].ToString());
                }

                if (Request.QueryString["LId"] != null)
                {
                    ViewState["LId"] = GenFuncs.Decrypt(Request.QueryString["LId"].ToString());
                }

                // The first load expects both Id and LId in the query, because both are read from
                // ViewState here.
                Session["dv"] = dalProcess.ExecuteDataview(Application["Conn"].ToString(), "Sp_Select_GolferLeague_Rounds",
                    dalProcess.Pramz(ViewState["Id"].ToString(), ViewState["LId"].ToString()));
            }
            // The grid is rebuilt on every request, so the delete buttons exist again when
            // DgRounds_OnItemCommand is raised. Convert.ToInt32 turns a missing LId into 0.
            FormatGrid();
            GetLeagueInfo(Convert.ToInt32(ViewState["LId"]));
        }

        /// <summary>
        /// SHeader is HTML-encoded here, while SLogo is stored exactly as read. If no row is found,
        /// both keep their earlier values.
        /// </summary>
        private void GetLeagueInfo(int lId)
        {
            try
            {
                var dalProcess = new DAL();

                var dr = dalProcess.OpenReader(Application["Conn"].ToString(), "SP_GetLeagueInfo",
                    dalProcess.Pramz(lId.ToString()));

                if (dr.Read())
                {
                    SLogo = dr["Logo"].ToString();
                    SHeader = Server.HtmlEncode(dr["Name"].ToString());
                }

                dr.Close();
            }
            catch (Exception ex)
            {
                throw;
            }
        }

        private void FormatGrid()
        {
            try
            {
                DAL dalProcess = new DAL();

                DgRounds.Columns.Clear();

                DgRounds.GridLines = GridLines.None;
                DgRounds.AutoGenerateColumns = false;

                DgRounds.Columns.Add(dalProcess.BoundColumnDetails("CourseName", "Course"));
                DgRounds.Columns.Add(dalProcess.BoundColumnDetails("GameDate", "Date"));
                DgRounds.Columns.Add(dalProcess.BoundColumnDetails("CourseHCP", "CourseHCP"));
                DgRounds.Columns.Add(dalProcess.BoundColumnDetails("HCPIndex", "Index"));
                DgRounds.Columns.Add(dalProcess.BoundColumnDetails("Birdies", "Birdies"));
                DgRounds.Columns.Add(dalProcess.BoundColumnDetails("Strokes", "Strokes"));
                DgRounds.Columns.Add(dalProcess.BoundColumnDetails("Points", "Points"));
                // The column at index 7 has no data field and receives the delete button in
                // AdditionalLinking.
                DgRounds.Columns.Add(dalProcess.BoundColumnDetails("", ""));
                DgRounds.Columns.Add(dalProcess.BoundColumnDetails("Id", ""));
                // The round Id sits at index 8 and is hidden, and DgRounds_OnItemCommand reads it
                // from this cell.
                DgRounds.Columns[8].Visible = false;

                DgRounds.DataSource = Session["dv"];
                DgRounds.DataBind();

                // With no stored index, Convert.ToInt32 gives page 0. A stored index greater than
                // PageCount - 1 is skipped and the page stays as it is.
                if (Session["Events_DgRounds_Page"] != null ||
                    DgRounds.PageCount > 0)
                {
                    if (Convert.ToInt32(Session["Events_DgRounds_Page"]) <= DgRounds.PageCount - 1)
                    {
                        DgRounds.CurrentPageIndex = Convert.ToInt32(Session["Events_DgRounds_Page"]);
                        DgRounds.DataBind();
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
                foreach (TableRow row in DgRounds.Items)
                {
                    // The Date cell is shortened to a date. Convert.ToDateTime throws on text it
                    // cannot parse, and the catch rethrows the error.
                    row.Cells[1].Text = Convert.ToDateTime(row.Cells[1].Text).ToShortDateString();
                    // Delete buttons are added only when the session member type is exactly
                    // "Captain".
                    if (Session["MemberType"] != null &&
                        Session["MemberType"].ToString() == "Captain")
                    {
                        ImageButton delete = new ImageButton()
                        {
                            ImageUrl = "images\\icon\\Delete.png",
                            CommandName = "Delete",
                            Width = 20,
                            Height = 20
                        };
                        row.Cells[7].Controls.Add(delete);
                    }
                }
            }
            catch (Exception)
            {
                throw;
            }
        }

        protected void DgRounds_OnItemCommand(object source, DataGridCommandEventArgs e)
        {
            switch (e.CommandName)
            {
                // Deletes the round whose Id is in hidden cell 8, then refreshes Session["dv"] and
                // rebuilds the grid so the row is gone in this response.
                case "Delete":
                {
                    DAL dalProcess = new DAL();
                    dalProcess.ExecuterWriter(Application["Conn"].ToString(), "Sp_Delete_Round",
                        dalProcess.Pramz(e.Item.Cells[8].Text));
                    
                    Session["dv"] = dalProcess.ExecuteDataview(Application["Conn"].ToString(), "Sp_Select_GolferLeague_Rounds",
                        dalProcess.Pramz(ViewState["Id"].ToString(), ViewState["LId"].ToString()));
                    FormatGrid();
                    break;
                }
            }
        }
    }
}
