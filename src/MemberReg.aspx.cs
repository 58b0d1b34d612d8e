/*
 * Shows a golfer's registration form and saves it. On the first request, Page_Load decrypts the
 * ClubId, Email, Id and TournamentId query values into ViewState. It then fills the form from the
 * signed-in user's record, from a given Id, or from an existing account that matches the email,
 * and disables the club name field. ViewState carries these values across postbacks, so
 * btnSave_OnClick can pick the record id and the stored procedure. Saving validates the fields,
 * resolves the password and picture, and writes through one of two procedures chosen by club id;
 * the ordinary path then signs the user in again to refresh Session.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;


using System.Data.SqlClient;

namespace VELDEVIA
{
    public partial class MemberReg : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            // Query-string decoding and form loading happen only on the first request; postbacks
            // depend on the ViewState values set in this block.
            if (!IsPostBack)
            {
                if (Request.QueryString["ClubId"] != null)
                {
                    // Each value arrives encrypted and is stored decrypted in ViewState, so later
                    // postbacks and btnSave_OnClick can read it without the query string.
                    ViewState["ClubId"] = GenFuncs.Decrypt(Request.QueryString["ClubId"].ToString());
                }

                if (Request.QueryString["Email"] != null)
                {
                    ViewState["Email"] = GenFuncs.Decrypt(Request.QueryString["Email"].ToString());
                }

                if (Request.QueryString["Id"] != null)
                {
                    ViewState["Id"] = GenFuncs.Decrypt(Request.QueryString["Id"].ToString());
                }

                if (Request.QueryString["TournamentId"] != null)
                {
                    ViewState["TournamentId"] = GenFuncs.Decrypt(Request.QueryString["TournamentId"].ToString());
                }


                // This must run before the Session["UserId"] check below, because GetUserId clears
                // the session user when it is not the account for this email. Example: session
                // user 12 opens a tournament link whose email belongs to id 40, so
                // Session["UserId"] becomes null and the visitor is treated as anonymous.
                if (ViewState["TournamentId"] != null && ViewState["Email"] != null)
                {
                    GetUserId(ViewState["Email"].ToString());
                }


                // The member type section is shown only when the session member type is exactly
                // "Captain".
                if (Session["MemberType"] != null)
                {
                    if (Session["MemberType"].ToString() == "Captain")
                    {
                        dvMemberType.Visible = true;
                    }
                }

                // A New parameter hides the club section and overwrites any decrypted ClubId with
                // "0". ViewState["New"] also lets validateFields skip the club-name check, and it
                // makes a save redirect to ClubMaint.aspx.
                if (Request.QueryString["New"] != null)
                {
                    ViewState["New"] = true;
                    dvClub.Visible = false;
                    ViewState["ClubId"] = "0";
                }

                if (Session["UserId"] != null)
                {
                    // Without AddNew, the signed-in user's own record is loaded. With AddNew, only
                    // the club name is filled, and NewMem makes btnSave_OnClick save with id "0".
                    if (Request.QueryString["AddNew"] == null)
                    {
                        LoadGolferInformation(Session["UserId"].ToString());
                    }
                    else
                    {
                        //LOAD CLUB NAME ONLY
                        DAL oDAL = new DAL();
                        // This relies on ViewState["ClubId"] having been set above from the ClubId
                        // or New parameter.
                        txtClubName.Value = oDAL.ExecuteScalar(Application["Conn"].ToString(), "Sp_Select_ClubName", oDAL.Pramz(ViewState["ClubId"].ToString()));
                        txtClubName.Attributes.Add("disabled", "disabled");
                        ViewState["NewMem"] = "1";
                    }

                }
                else if (ViewState["TournamentId"] != null)
                {
                    // For an anonymous visitor on a tournament link, the club name field shows the
                    // tournament name and the club id becomes "0".
                    TournamentName();
                }

                if (ViewState["Id"] != null)
                {
                    // An Id passed in the query string loads that golfer, overwriting any fields
                    // already filled for the session user.
                    LoadGolferInformation(ViewState["Id"].ToString());
                }
            }

            // This also runs on postbacks, so the email field is refilled from ViewState and stays
            // disabled.
            if (ViewState["Email"] != null)
            {
                txtEmail.Value = ViewState["Email"].ToString();
                 txtEmail.Attributes.Add("disabled", "disabled");
                if (!IsPostBack)
                {
                    // The existing-account lookup runs only on the first request.
                    CheckIfExistingUser(ViewState["Email"].ToString());
                }
               

            }

            // On every request, the club name is fetched again for any nonzero club id and the
            // field stays disabled. For club id "0", the field keeps whatever it already holds,
            // such as a tournament name.
            if (ViewState["ClubId"] != null)
            {

                if (ViewState["ClubId"].ToString() != "0")
                {
                    DAL oDAL = new DAL();
                    txtClubName.Value = oDAL.ExecuteScalar(Application["Conn"].ToString(), "Sp_Select_ClubName", oDAL.Pramz(ViewState["ClubId"].ToString()));

                }

                txtClubName.Attributes.Add("disabled", "disabled");

                // Club id "1" also shows the dvGG section, and btnSave_OnClick sends this club to
                // SP_InsertUpdate_GG_Golfer.
                if (ViewState["ClubId"].ToString() == "1")
                {
                    dvGG.Visible = true;
                }
            }
        }

        /// <summary>
        /// Fills the form from an existing account with this email. If such an account exists and
        /// nobody is signed in, the reader is closed and Response.Redirect ends the request at
        /// login.aspx, so the fields are filled only for a signed-in visitor. The account Id goes
        /// into ViewState["Id"], which btnSave_OnClick prefers over the session id.
        /// </summary>
        private void CheckIfExistingUser(string sEmail)
        {
            try
            {

                DAL oDAL = new DAL();
                SqlDataReader drSqlDataReader = oDAL.OpenReader(Application["Conn"].ToString(), "Sp_CheckEmail", oDAL.Pramz(sEmail));
                if (drSqlDataReader.Read())
                {
                    if (Session["UserId"] == null)
                    {
                        drSqlDataReader.Close();
                        Response.Redirect("login.aspx");
                    }
                    ViewState["Id"] = drSqlDataReader["Id"].ToString();
                    txtFirstName.Value = drSqlDataReader["FirstName"].ToString();
                    LastName.Value = drSqlDataReader["LastName"].ToString();
                    txtHCP.Text = drSqlDataReader["HCP"].ToString();
                    txtEmail.Value = drSqlDataReader["Email"].ToString();
                    txtCellPhone.Value = drSqlDataReader["Contact"].ToString();
                    txtPassword.Value = drSqlDataReader["pwd"].ToString();
                    // The stored password is kept so Password() can fall back to it when the
                    // password box posts back empty.
                    ViewState["pwd"] = drSqlDataReader["pwd"].ToString();
                    // Any gender value other than "M" checks the female radio button.
                    if (drSqlDataReader["Gender"].ToString() == "M")
                    {
                        rdMale.Checked = true;
                    }
                    else
                    {
                        rdFemail.Checked = true;
                    }
                    // Convert.ToBoolean accepts only "True" or "False" text, ignoring case, and
                    // throws FormatException for anything else.
                    chkPrivate.Checked = Convert.ToBoolean(drSqlDataReader["Private"].ToString());

                    // Keeping the path in ViewState lets a later save reuse the current picture
                    // when no new file is uploaded.
                    if (drSqlDataReader["Propic"].ToString() != "")
                    {
                        imgprofile.Src = drSqlDataReader["Propic"].ToString();
                        imgprofile.Visible = true;
                        ViewState["Propic"] = drSqlDataReader["Propic"].ToString();
                    }


                    if (ViewState["TournamentId"] != null)
                    {
                        TournamentName();
                    }

                }

                drSqlDataReader.Close();
            }

            catch (Exception ex)
            {
                throw;
            }


        }


        /// <summary>
        /// Gets the id registered for the email and clears Session["UserId"] unless it equals that
        /// id as a string. Errors are written into the response instead of being thrown.
        /// </summary>
        private void GetUserId(string sEmailAddress)
        {
            try
            {
                DAL oDAL = new DAL();

                string sUserId = oDAL.ExecuteScalar(Application["Conn"].ToString(), "Sp_GetUserId", oDAL.Pramz(sEmailAddress));
                if (Session["UserId"] == null || Session["UserId"].ToString() != sUserId)
                {
                    Session["UserId"] = null;
                }

            }

            catch (Exception ex)
            {
                Response.Write(ex.ToString());
            }
        }

        /// <summary>
        /// Fills every form field from the golfer row with this id, including the profile text
        /// fields. Errors are written into the response instead of being thrown.
        /// </summary>
        private void LoadGolferInformation(string sId)
        {
            try
            {

                DAL oDAL = new DAL();
                SqlDataReader drSqlDataReader = oDAL.OpenReader(Application["Conn"].ToString(), "Sp_Select_GolferById", oDAL.Pramz(sId));
                if (drSqlDataReader.Read())
                {
                    txtClubName.Value = drSqlDataReader["ClubName"].ToString();
                    txtClubName.Attributes.Add("disabled", "disabled");

                   
                    txtFirstName.Value = drSqlDataReader["FirstName"].ToString();
                    LastName.Value = drSqlDataReader["LastName"].ToString();
                    txtHCP.Text = drSqlDataReader["HCP"].ToString();
                    txtEmail.Value = drSqlDataReader["Email"].ToString();
                    txtCellPhone.Value = drSqlDataReader["Contact"].ToString();
                    txtPassword.Value = drSqlDataReader["pwd"].ToString();
                    ViewState["pwd"] = drSqlDataReader["pwd"].ToString();
                    // A ClubId from the query string takes priority; the row's club id is used
                    // only when none was given.
                    if (Request.QueryString["ClubId"] == null)
                    {
                        ViewState["ClubId"] = drSqlDataReader["ClubId"].ToString();
                    }

                    Twitter.Value = drSqlDataReader["TwitterHandle"].ToString();
                    Instagram.Value = drSqlDataReader["Instagram"].ToString();
                    YearsPlaying.Value = drSqlDataReader["YearsPlaying"].ToString();
                    FavouriteCourse.Value = drSqlDataReader["FavouriteCourse"].ToString();
                    HomeCourse.Value = drSqlDataReader["HomeCourse"].ToString();
                    GolfClub.Value = drSqlDataReader["GolfClub"].ToString();
                    DreamCourse.Value = drSqlDataReader["DreamCourse"].ToString();
                    Excuse.Value = drSqlDataReader["Excuse"].ToString();
                    Nemesis.Value = drSqlDataReader["Nemesis"].ToString();
                    FavouriteGolfer.Value = drSqlDataReader["FavouriteGolfer"].ToString();
                    CourseDestination.Value = drSqlDataReader["CourseDestination"].ToString();
                    Household.Value = drSqlDataReader["HouseHold"].ToString();
                    Quote.Value = drSqlDataReader["Quote"].ToString();


                    if (drSqlDataReader["Gender"].ToString() == "M")
                    {
                        rdMale.Checked = true;
                    }
                    else
                    {
                        rdFemail.Checked = true;
                    }
                    chkPrivate.Checked = Convert.ToBoolean(drSqlDataReader["Private"].ToString());

                    if (drSqlDataReader["Propic"].ToString() != "")
                    {
                        imgprofile.Src = drSqlDataReader["Propic"].ToString();
                        imgprofile.Visible = true;
                        ViewState["Propic"] = drSqlDataReader["Propic"].ToString();
                    }

                    // When a tournament is set, its name replaces the club name just loaded and
                    // the club id is reset to "0".
                    if (ViewState["TournamentId"] != null)
                    {
                        TournamentName();
                    }

                }

                drSqlDataReader.Close();

            }

            catch (Exception ex)
            {
                Response.Write(ex.ToString());
            }


        }

        /// <summary>
        /// Puts the tournament name into the club name field and sets club id "0". A later save
        /// therefore goes through SP_InsertUpdate_Golfer and carries this tournament id.
        /// </summary>
        private void TournamentName()
        {
            try
            {
                DAL oDAL = new DAL();
                txtClubName.Value = oDAL.ExecuteScalar(Application["Conn"].ToString(), "Sp_getTournamentName", oDAL.Pramz(ViewState["TournamentId"].ToString()));
                ViewState["ClubId"] = "0";
            }

            catch (Exception ex)
            {
                Response.Write(ex.ToString());
            }
        }

        /// <summary>
        /// Returns the typed password, or the stored one when the box is empty and a stored one
        /// exists. Example: stored "x" with an empty box gives "x". An empty box with nothing
        /// stored gives "", which btnSave_OnClick rejects.
        /// </summary>
        private string Password()
        {
            if (ViewState["pwd"] != null)
            {
                if (String.IsNullOrEmpty(this.txtPassword.Value))
                {
                    return ViewState["pwd"].ToString();
                }
                else
                {
                    return this.txtPassword.Value.ToString();
                }
            }
            else
            {
                return this.txtPassword.Value.ToString();
            }
        }

        protected void btnSave_OnClick(object sender, EventArgs e)
        {
            try
            {
                // validateFields has already set lblMessage when it returns false.
                if (!validateFields())
                {
                    return;
                }

                DAL oDAL = new DAL();

                string sId;

                // NewMem forces a new record with id "0". A signed-in user saves ViewState["Id"]
                // if it is set, otherwise their own session id, and an anonymous visitor saves
                // "0". Example: session 12 with ViewState Id 40 saves record 40.
                if (ViewState["NewMem"] != null)
                {
                    sId = "0";
                }
                else
                {
                    if (Session["UserId"] != null)
                    {
                        sId = (ViewState["Id"] ?? Session["UserId"]).ToString();
                    }
                    else
                    {
                        sId = "0";
                    }
                }


                string sPropic = "";
                string spwd = Password();
                string sGender;
                string sPrivate;
                string sTournamentId;


                if (String.IsNullOrEmpty(spwd))
                {
                    this.lblMessage.Text = "Please enter your password.";
                    this.lblMessage.ForeColor = System.Drawing.Color.Red;
                    return;
                }

                // A newly uploaded file replaces the picture; otherwise the existing path from
                // ViewState is kept, and with neither the value is "".
                if (flLogo.HasFile == true)
                {
                    sPropic = GenFuncs.UploadFile(flLogo, "IMAGE", "images//Propic", Server.MapPath(""));
                }
                else if (ViewState["Propic"] != null)
                {
                    sPropic = ViewState["Propic"].ToString();
                }


                sPrivate = chkPrivate.Checked.ToString();


                // Saves outside a tournament send tournament id "0".
                sTournamentId = "0";
                if (ViewState["TournamentId"] != null)
                {
                    sTournamentId = ViewState["TournamentId"].ToString();
                }


                // ViewState["ClubId"] must be set by this point, because ToString is called on it
                // directly.
                if (ViewState["ClubId"].ToString() == "1")
                {
                    sGender = rdMale.Checked == true ? "M" : "F";
                    // The handicap is sent with a comma as the decimal separator, so 12.4 is sent
                    // as 12,4.
                    oDAL.ExecuterWriter(Application["Conn"].ToString(), "SP_InsertUpdate_GG_Golfer", oDAL.Pramz(sId, this.txtFirstName.Value.ToString(), this.LastName.Value.ToString(), this.txtHCP.Text.ToString().Replace(".", ","), sGender, this.txtEmail.Value.ToString(), spwd, this.txtCellPhone.Value.ToString(), sPrivate, "true", sPropic, "2", ViewState["ClubId"].ToString(),
                        Twitter.Value.ToString(), Instagram.Value.ToString(), YearsPlaying.Value.ToString(), FavouriteCourse.Value.ToString(), HomeCourse.Value.ToString(), GolfClub.Value.ToString(), DreamCourse.Value.ToString(), Excuse.Value.ToString(), Nemesis.Value.ToString(), FavouriteGolfer.Value.ToString(), CourseDestination.Value.ToString(), Household.Value.ToString(), Quote.Value.ToString()));
                }
                else
                {

                    sGender = rdMale.Checked == true ? "M" : "F";
                    string sMemberType = "";

                    if (Session["MemberType"] != null)
                    {
                        sMemberType = Session["MemberType"].ToString();
                    }

                    oDAL.ExecuterWriter(Application["Conn"].ToString(), "SP_InsertUpdate_Golfer", oDAL.Pramz(sId, this.txtFirstName.Value.ToString(), this.LastName.Value.ToString(), this.txtHCP.Text.ToString().Replace(".", ","), sGender, this.txtEmail.Value.ToString(), spwd, this.txtCellPhone.Value.ToString(), sPrivate, "true", sPropic, sId, ViewState["ClubId"].ToString(), sTournamentId));

                    // After the save, signs in with the saved email and password and fills Session
                    // with the same keys as login.aspx, so a new registrant ends up signed in. If
                    // no row matches, Session is left unchanged.
                    SqlDataReader drSqlDataReader = oDAL.OpenReader(Application["Conn"].ToString(), "Sp_Login", oDAL.Pramz(this.txtEmail.Value.ToString(),spwd));

                    if (drSqlDataReader.Read())
                    {
                        Session["UserId"] = drSqlDataReader["Id"].ToString();
                        Session["FullName"] = drSqlDataReader["FirstName"].ToString() + " " + drSqlDataReader["LastName"].ToString();
                        Session["Gender"] = drSqlDataReader["Gender"].ToString();
                        Session["Email"] = drSqlDataReader["Email"].ToString();
                        Session["Contact"] = drSqlDataReader["Contact"].ToString();
                        Session["ExpDate"] = drSqlDataReader["ExpDate"].ToString();
                        Session["Propic"] = drSqlDataReader["ProPic"].ToString();
                        Session["MemberType"] = drSqlDataReader["MemberTypeName"].ToString();
                    }

                    drSqlDataReader.Close();
                  
                }

                // hidemain and show success.
                dvMain.Visible = false;
                dvMessage.Visible = true;
                lblSuccess.Text = "Member registered successfully!";

                // In the New flow, a successful save redirects to ClubMaint.aspx with New=1 and
                // the entered email.
                if (ViewState["New"] != null)
                    {
                    Response.Redirect("ClubMaint.aspx?New=1&Email=" + txtEmail.Value);
                }


            }


            catch (Exception ex)
            {
                throw;
            }
        }

       
        /// <summary>
        /// Checks the handicap and the contact number through GenFuncs. On a failure it sets a red
        /// message and returns false, which stops btnSave_OnClick before any database call.
        /// </summary>
        private bool validateFields()
        {
            if (!String.IsNullOrEmpty(this.txtHCP.Text))
            {
                // The dot is replaced before IsDecimal runs, so "12.5" is checked as "12,5", and
                // the changed text stays in the box.
                this.txtHCP.Text = this.txtHCP.Text.ToString().Replace(".", ",");   
            }
            if (!GenFuncs.IsDecimal(this.txtHCP.Text))
            {
                this.lblMessage.Text = "Handicap value must be an number.";
                this.lblMessage.ForeColor = System.Drawing.Color.Red;
                return false;
            }


            if (!GenFuncs.IsNumber(this.txtCellPhone.Value))
            {
                this.lblMessage.Text = "Contact value must be a number.";
                this.lblMessage.ForeColor = System.Drawing.Color.Red;
                return false;
            }



            if (!GenFuncs.IsNumber(this.txtCellPhone.Value))
            {
                this.lblMessage.Text = "Contact value must be a number.";
                this.lblMessage.ForeColor = System.Drawing.Color.Red;
                return false;
            }

            if (ViewState["New"]==null && this.txtClubName.Value=="")
            {
                this.lblMessage.Text = "Please enter your club name";
                this.lblMessage.ForeColor = System.Drawing.Color.Red;
            }

            return true;
        }

       
    }
    
}
