/*
 * Creates or edits a club tournament, and for an existing one lists its members and sends email
 * invitations. With an encrypted Id in the query string, the form is filled from the saved
 * tournament and the member panel and grid appear. Without one, the user's clubs decide between a
 * fixed club name and a drop-down. For an existing tournament, the member rows are queried into
 * Session["dv"] on every request and the grid is rebuilt with profile pictures and edit icons. The
 * club to save lives in ViewState["ClubId"]. It is set by GetTournamentInfo, GetClubInfo, the club
 * drop-down or the inter-club toggle, and save requires it along with both dates.
 */
namespace VELDEVIA
{
    using System;
    using System.Web.UI;
    using System.Web.UI.HtmlControls;
    using System.Web.UI.WebControls;
    using System.Data.SqlClient;
    using System.Text;

    public class Tournament : Page
    {
        protected HtmlGenericControl dvMain;
        protected HtmlInputText txtClubname;
        protected DropDownList drpClubName;
        protected LinkButton lnkinter;
        protected HtmlInputText txtName;
        protected TextBox txtStartDate;
        protected AjaxControlToolkit.CalendarExtender CalendarExtender1;
        protected TextBox txtEndDate;
        protected AjaxControlToolkit.CalendarExtender CalendarExtender2;
        protected HtmlInputText txtEntryFee;
        protected HtmlInputText PriceMoney;
        protected FileUpload flLogo;
        protected HtmlImage imgLogo;
        protected Button btnSave;
        protected Label lblMessage;
        protected HtmlGenericControl dvMembers;
        protected HtmlInputText txtInviteEmail;
        protected Button btnInvite;
        protected Label Label1;
        protected DataGrid DgMembers;
        protected HtmlGenericControl dvMessage;
        protected Label lblSuccess;

        // Page Load Event
        protected void Page_Load(object sender, EventArgs e)
        {
            if (Session["UserId"] == null)
            {
                Response.Redirect("login.aspx");
            }

            if (!IsPostBack)
            {
                if (Request.QueryString["Id"] != null)
                {
                    ViewState["Id"] = GenFuncs.Decrypt(Request.QueryString["Id"].ToString());
                }

                if (ViewState["Id"] != null)
                {
                    GetTournamentInfo();
                    dvMembers.Visible = true;
                    // With the toggle hidden, save uses the ClubId read by GetTournamentInfo.
                    lnkinter.Visible = false;
                }
                else
                {
                    GetClubInfo();
                }
            }

            // A new tournament has no members, so the grid work below is skipped. For an existing
            // one, the member query runs on every request, postbacks included.
            if (ViewState["Id"] == null) return;

            DAL cDal = new DAL();
            Session["dv"] = cDal.ExecuteDataview(Application["Conn"].ToString(), "Sp_Select_TournamentMembers",
                cDal.Pramz(ViewState["Id"].ToString()));
            FormatGrid();
        }

        #region Club Tournaments and Registration Methods

        // Format Datagrid
        private void FormatGrid()
        {
            try
            {
                DAL cDal = new DAL();

                DgMembers.AutoGenerateColumns = false;
                DgMembers.Columns.Clear();
                DgMembers.GridLines = GridLines.None;

                // Column positions matter to AdditionalLinking. Column 0 holds the hidden Id, 1
                // the profile picture path that becomes an image, and 7 the empty Edit column that
                // receives the edit icon.
                DgMembers.Columns.Add(cDal.BoundColumnDetails("Id", ""));
                DgMembers.Columns[0].Visible = false;
                DgMembers.Columns.Add(cDal.BoundColumnDetails("Propic", "Golfer"));
                DgMembers.Columns.Add(cDal.BoundColumnDetails("FullName", "Name"));
                DgMembers.Columns.Add(cDal.BoundColumnDetails("Email", "Email"));
                DgMembers.Columns.Add(cDal.BoundColumnDetails("Contact", "Contact"));
                DgMembers.Columns.Add(cDal.BoundColumnDetails("HCP", "HandiCap"));
                DgMembers.Columns.Add(cDal.BoundColumnDetails("Gender", "Gender"));
                DgMembers.Columns.Add(cDal.BoundColumnDetails("", "Edit"));

                DgMembers.DataSource = Session["dv"];
                DgMembers.DataBind();

                // A page index stored in Session["Events_DgMembers_Page"] is applied only if it is
                // at most PageCount - 1, and a missing value is read as 0.
                if (Session["Events_DgMembers_Page"] != null || DgMembers.PageCount > 0)
                {
                    if (Convert.ToInt32(Session["Events_DgMembers_Page"]) <= DgMembers.PageCount - 1)
                    {
                        DgMembers.CurrentPageIndex = Convert.ToInt32(Session["Events_DgMembers_Page"]);
                        DgMembers.DataBind();
                    }
                }

                AdditionalLinking();
            }
            catch (Exception ex)
            {
                // Errors are written into the response instead of thrown, so the page still
                // renders after a failed bind.
                Response.Write(ex.ToString());
            }
        }

        private void AdditionalLinking()
        {
            try
            {
                foreach (TableRow oRow in DgMembers.Items)
                {
                    // "View" is the command name DgMembers_OnItemCommand switches on when the grid
                    // raises its item command.
                    ImageButton imgEdit = new ImageButton
                    {
                        ImageUrl = "images/icon/edit.jpg",
                        Width = 15,
                        Height = 15,
                        CommandName = "View"
                    };

                    // The cell's text is the stored picture path, used as the image URL. Adding
                    // the control makes the cell render the 30 by 30 picture instead of that text.
                    ImageButton imgPropic = new ImageButton
                    {
                        ImageUrl = oRow.Cells[1].Text,
                        Width = 30,
                        Height = 30
                    };

                    oRow.Cells[1].Controls.Add(imgPropic);
                    oRow.Cells[7].Controls.Add(imgEdit);
                }
            }
            catch (Exception ex)
            {
                Response.Write(ex.ToString());
            }
        }

        private void GetTournamentInfo()
        {
            try
            {
                DAL cDal = new DAL();
                SqlDataReader dr = cDal.OpenReader( Application["Conn"].ToString(), "Sp_Select_TournamentById", cDal.Pramz(ViewState["Id"].ToString()));

                if (dr.Read())
                {
                    txtClubname.Value = dr["ClubName"].ToString();
                    // The club of an existing tournament is shown read-only, and its ClubId and
                    // logo path go into ViewState for save.
                    txtClubname.Attributes.Add("disabled", "disabled");
                    txtName.Value = dr["Name"].ToString();
                    txtStartDate.Text = dr["StartDate"].ToString();
                    txtEndDate.Text = dr["EndDate"].ToString();
                    txtEntryFee.Value = dr["EntryFee"].ToString();
                    PriceMoney.Value = dr["PriceMoney"].ToString();
                    ViewState["Logo"] = dr["Logo"].ToString();
                    ViewState["ClubId"] = dr["ClubId"].ToString();
                    imgLogo.Src = ViewState["Logo"].ToString();
                }
                dr.Close();
            }
            catch (Exception ex)
            {
                Response.Write(ex.ToString());
            }
        }

        private void GetClubInfo()
        {
            try
            {
                DAL cDal = new DAL();
                SqlDataReader dr = cDal.OpenReader(Application["Conn"].ToString(), "Sp_Select_GolferClubs",
                    cDal.Pramz(Session["UserId"].ToString()));

                if (dr.Read())
                {
                    // Only the first row's No is checked. A value of "1" fixes the club and stores
                    // its Id. Any other value lists all the user's clubs, and ClubId then comes
                    // from drpClubName_OnSelectedIndexChanged. With no rows, ClubId stays empty on
                    // a first load and validation asks for a club.
                    if (dr["No"].ToString() == "1")
                    {
                        txtClubname.Value = dr["ClubName"].ToString();
                        txtClubname.Attributes.Add("disabled", "disabled");
                        ViewState["ClubId"] = dr["Id"].ToString();
                        drpClubName.Visible = false;
                        txtClubname.Visible = true;
                    }
                    else
                    {
                        cDal.PopulateComboByTable(drpClubName, "Sp_Select_GolferClubs",  Application["Conn"].ToString(),
                            cDal.Pramz(Session["UserId"].ToString()), false, "ClubName", "Id");
                        drpClubName.Visible = true;
                        txtClubname.Visible = false;
                    }
                }

                dr.Close();
            }
            catch (Exception ex)
            {
                Response.Write(ex.ToString());
            }
        }

        protected void btnSave_OnClick(object sender, EventArgs e)
        {
            try
            {
                DAL cDal = new DAL();
                string sLogo;

                if (flLogo.HasFile)
                {
                    // A new upload's returned path becomes the logo; otherwise the logo loaded
                    // with the tournament is kept, or "" when nothing was loaded.
                    sLogo = GenFuncs.UploadFile(flLogo, "IMAGE", "images//Propic", Server.MapPath(""));
                }
                else
                {
                    sLogo = ViewState["Logo"] != null ? ViewState["Logo"].ToString() : "";
                }
               
                // "0" is sent as the Id when no tournament was loaded.
                string sId = ViewState["Id"] == null ? "0" : ViewState["Id"].ToString();
                
                if(ViewState["InterClubs"]!=null)
                {
                    // In inter-club mode the club is forced to the fixed value "2", which also
                    // satisfies the club check in ValidateFields.
                    ViewState["ClubId"] = "2";
                }
                           
                if (!ValidateFields()) return;

                // The procedure's result is not read, so success is shown whenever the call
                // returns without an exception.
                cDal.ExecuterWriter( Application["Conn"].ToString(), "Sp_InsertUpdate_Tourny",
                    cDal.Pramz(sId,ViewState["ClubId"].ToString(),
                        txtName.Value.ToString(), txtStartDate.Text, txtEndDate.Text, txtEntryFee.Value,
                        PriceMoney.Value.ToString(), sLogo, Session["UserId"].ToString()));

                lblSuccess.Text = "Data saved successfully!";
                lblSuccess.ForeColor = System.Drawing.Color.DeepSkyBlue;
                dvMain.Visible = false;
                dvMessage.Visible = true;
            }
            catch (Exception ex)
            {
                throw;
            }
        }

        //Validate Fields
        private bool ValidateFields()
        {
            // Both dates are only checked for presence; their format is not checked on this page.
            if (string.IsNullOrEmpty(txtStartDate.Text) ||string.IsNullOrEmpty(txtEndDate.Text))
            {
                lblMessage.Text = "Please enter your start and end date";
                lblMessage.ForeColor = System.Drawing.Color.Red;
                return false;
            }

            // Outside inter-club mode, this fails until a club is fixed by GetClubInfo or
            // GetTournamentInfo or picked from the drop-down.
            if (ViewState["ClubId"] == null)
            {
                lblMessage.Text = "Please select your club";
                lblMessage.ForeColor = System.Drawing.Color.Red;
                return false;
            }

            return true;
        }

        protected void lnkInterClubs_OnClick(object sender, EventArgs e)
        {
            // The link toggles. The first click shows "Inter Club Tournament" as the club name and
            // sets the flag read by save. The next click clears the flag and reloads the user's
            // club through GetClubInfo.
            if (ViewState["InterClubs"] == null)
            {
                txtClubname.Value = "Inter Club Tournament";
                ViewState["InterClubs"] = true;
            }
            else
            {
                ViewState["InterClubs"] = null;
                GetClubInfo();
            }
        }

        //Invite golfers via email
        protected void btnInvite_OnClick(object sender, EventArgs e)
        {
            try
            {
                // An empty address does nothing and shows no message.
                if (!string.IsNullOrEmpty(txtInviteEmail.Value))
                {
                    DAL cDal = new DAL();
                    SqlDataReader dr = cDal.OpenReader(Application["Conn"].ToString(), "Sp_CheckTournamentEmail", 
                        cDal.Pramz(txtInviteEmail.Value.ToString()));

                    // Any returned row means the address is already registered, and no email goes
                    // out. The reader is closed on both paths before anything else runs.
                    if (dr.Read())
                    {
                        lblMessage.Text = "Golfer already registered!";
                        lblMessage.ForeColor = System.Drawing.Color.Red;
                        dr.Close();
                    }
                    else
                    {
                        dr.Close();
                        StringBuilder sMsg = new StringBuilder();
                        sMsg.Append("Hi There! <br/><br/>");
                        // The inviter's name and the tournament name are HTML-encoded because the
                        // message body is HTML built by concatenation.
                        sMsg.Append(Server.HtmlEncode(Session["FullName"].ToString()) + " has invited you to join " + Server.HtmlEncode(txtName.Value.ToString()) + " tournament. <br/>");
                        sMsg.Append(" Please click on the link below to enter the tournament. <br/><br/>");
                        // The registration link carries the invited address and the tournament Id,
                        // each encrypted.
                        sMsg.Append("<a href=\"http://www.golfleague.example/memberreg.aspx?Email="+ GenFuncs.Encrypt(txtInviteEmail.Value) +"&TournamentId=" + GenFuncs.Encrypt(ViewState["Id"].ToString()) +"\"> Click Here </a>");

                        Email objEmail = new Email
                        {
                            To = txtInviteEmail.Value.Trim(),
                            Subject = "Social Golf Tournament Invitation",
                            SMesssage = sMsg.ToString()
                        };

                        objEmail.SendEmail();

                        // Reached only after SendEmail returns; an exception there is rethrown and
                        // this message is never set.
                        lblMessage.Text = "Invitation sent successfully!";
                        lblMessage.ForeColor = System.Drawing.Color.SkyBlue;
                    }                    
                }
            }
            catch (Exception)
            {
                throw;
            }
        }

        protected void DgMembers_OnItemCommand(object source, DataGridCommandEventArgs e)
        {
            switch (e.CommandName)
            {
                case "View":
                    break;
            }
        }

        protected void drpClubName_OnSelectedIndexChanged(object sender, EventArgs e)
        {
            // The chosen club replaces any ClubId set earlier, including one loaded with the
            // tournament.
            ViewState["ClubId"] = drpClubName.SelectedValue;           
        }
        #endregion
    }
}
