/*
 * Lets a user view, edit or create a golf club, and can register the club's captain in the same
 * step. Page_Load works out who is acting from the session, from an Email query value that matches
 * the session, or from the NewClub query flag. It copies decrypted query values into ViewState,
 * and postbacks read them from there. LoadClubInformation fills the form on first load only, while
 * in Read mode the members grid is rebuilt from Session["dv"] on every request. btnSave_OnClick
 * writes the club, btnInvite_OnClick emails an encrypted registration link, and the grid and
 * register buttons redirect to MemberReg.aspx.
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
    public class ClubMaint : System.Web.UI.Page
    {
        protected HtmlGenericControl dvMain;
        protected HtmlImage imgLogo;
        protected HtmlInputText txtClubName;
        protected DropDownList drpProvince;
        protected HtmlInputText txtEmail;
        protected HtmlInputText txtContact;
        protected CheckBox chkPrivate;
        protected FileUpload flLogo;
        protected HtmlTextArea txtDescr;
        protected HtmlGenericControl dvCaptain;
        protected HtmlInputText txtCaptainFirstName;
        protected HtmlGenericControl dvCaptainLastName;
        protected HtmlInputText txtCaptainLastName;
        protected HtmlGenericControl dvEmail;
        protected HtmlInputText txtCaptainEmail;
        protected HtmlGenericControl dvContact;
        protected HtmlInputText txtCaptainContact;
        protected HtmlGenericControl dvPassword;
        protected HtmlInputPassword txtPassword;
        protected HtmlGenericControl dvPassword2;
        protected HtmlInputPassword txtPassword2;
        protected Button btnSave;
        protected HtmlGenericControl dvMembers;
        protected HtmlInputText txtInviteEmail;
        protected Button btnInvite;
        protected Label lblMessage;
        protected Button btnReg;
        protected DataGrid DgMembers;
        protected HtmlGenericControl dvMessage;
        protected Label lblSuccess;

        /// <summary>
        /// Runs on every request, postbacks included, so the session and ViewState setup above the
        /// IsPostBack check repeats each time and only the block guarded by IsPostBack is limited
        /// to the first load.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            try
            {
                var dalProcess = new DAL();

                // The user's profile is reloaded into the session only when the Email query value
                // equals the session Email. Convert.ToString turns a null session value into an
                // empty string, so without a session Email only an empty query value can match.
                if (Request.QueryString["Email"] != null && Request.QueryString["Email"].ToString() == Convert.ToString(Session["Email"]))
                {
                    SqlDataReader drUser = dalProcess.OpenReader(Application["Conn"].ToString(), "sp_GetUserDetails",
                        dalProcess.Pramz(Request.QueryString["Email"].ToString()));
                    // When the procedure returns no row, the session keeps the values it already
                    // had.
                    if (drUser.Read())
                    {
                        Session["UserId"] = drUser["Id"].ToString();
                        Session["FullName"] = drUser["FirstName"].ToString() + " " + drUser["LastName"].ToString();
                        Session["Gender"] = drUser["Gender"].ToString();
                        Session["Email"] = drUser["Email"].ToString();
                        Session["Contact"] = drUser["Contact"].ToString();
                        Session["ExpDate"] = drUser["ExpDate"].ToString();
                        Session["Propic"] = drUser["ProPic"].ToString();
                    }

                    drUser.Close();
                }

                // Without NewClub a signed-in user is required. Response.Redirect(string) ends the
                // response, so the ViewState copy below runs only when a UserId exists.
                if (Request.QueryString["NewClub"] == null)
                {
                    if (Session["UserId"] == null)
                    {
                        Response.Redirect("login.aspx");
                    }

                    ViewState["UserId"] = Session["UserId"];
                }
                else
                {
                    // With NewClub there is no signed-in user yet. ViewState["UserId"] holds 1
                    // until btnSave_OnClick replaces it with the new captain's Id, and the captain
                    // and password sections are made visible.
                    ViewState["UserId"] = 1;
                    ViewState["NewClub"] = "1";
                    dvCaptain.Visible = true;
                    dvCaptainLastName.Visible = true;
                    dvEmail.Visible = true;
                    dvContact.Visible = true;
                    dvPassword.Visible = true;
                    dvPassword2.Visible = true;
                }

                // Query values are decrypted into ViewState on the first request only, and later
                // postbacks read them from ViewState. The province list is also filled only once,
                // because the DropDownList keeps its items across postbacks through view state.
                if (!IsPostBack)
                {
                    if (Request.QueryString["Id"] != null)
                    {
                        ViewState["Id"] = GenFuncs.Decrypt(Request.QueryString["Id"].ToString());
                    }

                    if (Request.QueryString["From"] != null)
                    {
                        ViewState["Read"] = GenFuncs.Decrypt(Request.QueryString["From"].ToString());
                    }

                    // LoadClubInformation sets drpProvince.SelectedValue, so the list must be
                    // filled before that call further down.
                    dalProcess.PopulateComboByTable(drpProvince, "Sp_Select_Province", Application["Conn"].ToString(),
                        dalProcess.Pramz(), false, "Descr", "Id");

                    // New hides the members section and sets Read to an empty string. This
                    // overrides any From value, so the form stays editable and no members grid is
                    // loaded below. New also makes btnSave_OnClick link the user to the club.
                    if (Request.QueryString["New"] != null)
                    {
                        ViewState["New"] = true;
                        dvMembers.Visible = false;
                        ViewState["Read"] = "";
                    }
                }

                // The club is loaded on first load only. On postbacks the form keeps what the user
                // typed instead of being overwritten from the database.
                if (ViewState["Id"] != null && !IsPostBack)
                {
                    LoadClubInformation();
                }

                // In Read mode the members list is re-queried and the grid rebuilt on every
                // request. Rebuilding recreates the dynamically added edit buttons, which
                // DgMembers_OnItemCommand needs in order to fire. This step expects
                // ViewState["Id"] to have come with the From value.
                if (ViewState["Read"] != null && ViewState["Read"].ToString() == "Read")
                {
                    dvMembers.Visible = true;

                    Session["dv"] = dalProcess.ExecuteDataview(Application["Conn"].ToString(), "Sp_Select_ClubMembers",
                        dalProcess.Pramz(ViewState["Id"].ToString()));
                    FormatGrid();
                }
            }
            catch (Exception ex)
            {
                throw;
            }
        }

        /// <summary>
        /// Defines the grid's columns in code and binds them to Session["dv"]. Column order
        /// matters, because AdditionalLinking and DgMembers_OnItemCommand reach cells by index.
        /// </summary>
        private void FormatGrid()
        {
            try
            {
                DAL dalProcess = new DAL();

                DgMembers.Columns.Clear();

                DgMembers.GridLines = GridLines.None;
                DgMembers.AutoGenerateColumns = false;

                DgMembers.Columns.Add(dalProcess.BoundColumnDetails("Propic", "Golfer"));
                DgMembers.Columns.Add(dalProcess.BoundColumnDetails("FullName", "Name"));
                DgMembers.Columns.Add(dalProcess.BoundColumnDetails("Email", "Email"));
                DgMembers.Columns.Add(dalProcess.BoundColumnDetails("Contact", "Contact"));
                DgMembers.Columns.Add(dalProcess.BoundColumnDetails("HCP", "HandiCap"));
                DgMembers.Columns.Add(dalProcess.BoundColumnDetails("Gender", "Gender"));
                DgMembers.Columns.Add(dalProcess.BoundColumnDetails("MemberType", "Type"));
                DgMembers.Columns.Add(dalProcess.BoundColumnDetails("Active", "Active"));
                // Active is the eighth column added, so it sits at index 7 and is hidden.
                DgMembers.Columns[7].Visible = false;
                DgMembers.Columns.Add(dalProcess.BoundColumnDetails("ExpDate", "Exp Date"));
                // This column has no data field, and AdditionalLinking puts the edit button in it
                // at index 9.
                DgMembers.Columns.Add(dalProcess.BoundColumnDetails("", "Edit"));
                DgMembers.Columns.Add(dalProcess.BoundColumnDetails("Id", ""));
                // Id lands at index 10 and is hidden, and DgMembers_OnItemCommand reads the member
                // Id from this cell.
                DgMembers.Columns[10].Visible = false;

                DgMembers.DataSource = Session["dv"];
                DgMembers.DataBind();

                // The check passes whenever the grid has at least one page, even with no stored
                // index. Convert.ToInt32 of a missing session value gives 0, so page 0 is used. A
                // stored index past the last page is ignored: a stored 3 with PageCount 2 fails 3
                // <= 1 and the page stays as it is.
                if (Session["Events_DgMembers_Page"] != null ||
                    DgMembers.PageCount > 0)
                {
                    if (Convert.ToInt32(Session["Events_DgMembers_Page"]) <= DgMembers.PageCount - 1)
                    {
                        DgMembers.CurrentPageIndex = Convert.ToInt32(Session["Events_DgMembers_Page"]);
                        DgMembers.DataBind();
                    }
                }

                // Called after the last DataBind, because a rebind recreates the grid items and
                // would drop any controls added earlier.
                AdditionalLinking();
            }
            catch (Exception ex)
            {
                // Errors are written into the page output instead of being passed to the caller.
                Response.Write(ex.ToString());
            }
        }

        /// <summary>
        /// Adds the controls each row needs. The Propic text in cell 0 becomes the ImageUrl of a
        /// 30x30 image. An ImageButton with CommandName View goes into cell 9, which is the value
        /// DgMembers_OnItemCommand switches on. Cell 8 (ExpDate) is shortened to a date.
        /// </summary>
        private void AdditionalLinking()
        {
            try
            {
                foreach (TableRow row in DgMembers.Items)
                {
                    ImageButton edit = new ImageButton()
                    {
                        ImageUrl = "images/icon/edit.jpg",
                        Width = 15,
                        Height = 15,
                        CommandName = "View"
                    };
                    ImageButton propic = new ImageButton();
                    propic.ImageUrl = row.Cells[0].Text;
                    propic.Width = 30;
                    propic.Height = 30;
                    row.Cells[0].Controls.Add(propic);
                    row.Cells[9].Controls.Add(edit);
                    DateTime dtExpDate;
                    // Text that does not parse as a date, such as an empty cell, is left
                    // unchanged.
                    if (DateTime.TryParse(row.Cells[8].Text, out dtExpDate))
                    {
                        row.Cells[8].Text = dtExpDate.ToShortDateString();
                    }
                }
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Fills the form from Sp_Select_ClubInformation for ViewState["Id"]. It keeps the logo
        /// path in ViewState["Logo"], which btnSave_OnClick reuses when no new file is uploaded. If
        /// no row is found, the form stays blank and no logo is shown.
        /// </summary>
        private void LoadClubInformation()
        {
            try
            {
                var dalProcess = new DAL();
                var dr = dalProcess.OpenReader(Application["Conn"].ToString(), "Sp_Select_ClubInformation",
                    dalProcess.Pramz(ViewState["Id"].ToString()));

                if (dr.Read())
                {
                    txtClubName.Value = dr["ClubName"].ToString();
                    // Works only because Page_Load fills drpProvince before calling this method.
                    drpProvince.SelectedValue = dr["Province"].ToString();
                    txtEmail.Value = dr["Email"].ToString();
                    txtContact.Value = dr["Contact"].ToString();
                    // Convert.ToBoolean accepts "True" or "False" text in any case. Other text
                    // throws, and the catch below writes the exception to the response.
                    chkPrivate.Checked = Convert.ToBoolean(dr["Private"].ToString());
                    txtDescr.Value = dr["Descr"].ToString();
                    ViewState["Logo"] = dr["Logo"].ToString();
                    imgLogo.Src = ViewState["Logo"].ToString();
                    imgLogo.Visible = true;

                    // In Read mode the inputs are rendered disabled. Browsers do not submit
                    // disabled form fields, so these values are not posted back.
                    if (ViewState["Read"] != null)
                    {
                        if (ViewState["Read"].ToString() == "Read")
                        {
                            txtClubName.Attributes.Add("disabled", "disabled");
                            drpProvince.Enabled = false;
                            txtEmail.Attributes.Add("disabled", "disabled");
                            txtContact.Attributes.Add("disabled", "disabled");
                            chkPrivate.Attributes.Add("disabled", "disabled");
                            txtDescr.Attributes.Add("disabled", "disabled");
                        }
                    }
                }

                dr.Close();
            }
            catch (Exception ex)
            {
                Response.Write(ex.ToString());
            }
        }

        /// <summary>
        /// Saves the club through SP_InsertUpdate_Club and passes Id "0" when ViewState has no club
        /// Id. With NewClub it first checks the passwords, inserts the captain through
        /// SP_InsertUpdate_Golfer and signs them in with Sp_Login, so the club is written under the
        /// captain's new UserId. A failure in any of these steps returns before the club is saved.
        /// </summary>
        protected void btnSave_OnClick(object sender, EventArgs e)
        {
            DAL dalProcess = new DAL();

            var nId = (ViewState["Id"] == null ? "0" : ViewState["Id"].ToString());
            // The logo is the newly uploaded file when one was chosen. Otherwise it is the path
            // LoadClubInformation kept, and otherwise an empty string.
            var img = flLogo.HasFile ? GenFuncs.UploadFile(flLogo, "IMAGE", "images//Propic", Server.MapPath("")) :
                ViewState["Logo"] != null ? ViewState["Logo"].ToString() : "";

            if (ViewState["NewClub"] != null)
            {
                // Mismatched passwords stop the save before anything is written.
                if (txtPassword.Value != txtPassword2.Value)
                {
                    lblMessage.Text = "Passwords do not match.";
                    return;
                }

                var cImage = flLogo.HasFile ? GenFuncs.UploadFile(flLogo, "IMAGE", "images//Propic", Server.MapPath("")) :
                    ViewState["Propic"] != null ? ViewState["Propic"].ToString() : "";
                
                var bCaptain = false;
                //Insert Captain
                var dr = dalProcess.OpenReader(Application["Conn"].ToString(), "SP_InsertUpdate_Golfer",
                    dalProcess.Pramz("0", txtCaptainFirstName.Value.ToString(), txtCaptainLastName.Value.ToString(), "0",
                        "M", txtCaptainEmail.Value.ToString(), txtPassword.Value.ToString(), 
                        txtCaptainContact.Value.ToString(), "false", "true", cImage, "1", 
                        "0", "0"));
                // Sp_Login is tried only when the insert returns a row. bCaptain becomes true only
                // when that login also returns a row.
                if (dr.Read())
                {
                    //Login Captain
                    var drLogin = dalProcess.OpenReader(Application["Conn"].ToString(), "Sp_Login",
                        dalProcess.Pramz(txtCaptainEmail.Value, txtPassword.Value));

                    if (drLogin.Read())
                    {
                        bCaptain = true;
                        // Session and ViewState UserId both switch to the captain. The club insert
                        // below then stores the captain's Id, and later pages treat the captain as
                        // signed in.
                        Session["UserId"] = drLogin["Id"].ToString();
                        ViewState["UserId"] = Session["UserId"];
                        Session["FullName"] = drLogin["FirstName"].ToString() + " " + drLogin["LastName"].ToString();
                        Session["Gender"] = drLogin["Gender"].ToString();
                        Session["Email"] = drLogin["Email"].ToString();
                        Session["Contact"] = drLogin["Contact"].ToString();
                        Session["ExpDate"] = drLogin["ExpDate"].ToString();
                        Session["Propic"] = drLogin["ProPic"].ToString();
                        Session["MemberType"] = drLogin["MemberTypeName"].ToString();
                    }
                    
                    drLogin.Close();
                }
                
                dr.Close();

                if (!bCaptain)
                {
                    lblMessage.Text = "Captain could not be registered.";
                    return;
                }
            }
            
            // ViewState["UserId"] is the signed-in user, or the captain just created when NewClub
            // was set.
            dalProcess.ExecuterWriter(Application["Conn"].ToString(), "SP_InsertUpdate_Club",
                dalProcess.Pramz(nId, txtClubName.Value.ToString(),
                    drpProvince.SelectedValue.ToString(), txtDescr.Value.ToString(),
                    txtEmail.Value.ToString(), txtContact.Value.ToString(), chkPrivate.Checked.ToString(),
                    img, ViewState["UserId"].ToString()));
            
            // Link_UserToClub runs only when the New flag was seen on first load. It identifies
            // the club by the name typed in txtClubName, not by an Id.
            if (ViewState["New"] != null)
            {
                dalProcess.ExecuterWriter(Application["Conn"].ToString(), "Link_UserToClub",
                    dalProcess.Pramz(Session["UserId"].ToString(), txtClubName.Value));
            }

            // After a save the form and members sections are hidden and only the success panel is
            // shown.
            dvMain.Visible = false;
            dvMembers.Visible = false;
            dvMessage.Visible = true;
            lblSuccess.Text = "Club Information saved successfully!";
        }

        /// <summary>
        /// Emails an invitation when the invite box is not empty. The HTML body encodes the sender
        /// and club names, and the invitee's email and the club Id are encrypted into the
        /// registration link. ViewState["Id"] must hold a club Id, and Session["FullName"] must be
        /// set.
        /// </summary>
        protected void btnInvite_OnClick(object sender, EventArgs e)
        {
            try
            {
                if (!string.IsNullOrEmpty(txtInviteEmail.Value))
                {
                    var dalProcess = new DAL();
                    string sBody = "Hi There! <br/><br/>";
                    sBody += Server.HtmlEncode(Session["FullName"].ToString()) + " would like you to join their social golf club " + Server.HtmlEncode(txtClubName.Value) + ". <br/>";
                    sBody += " Please click on the link below to register as a member. <br/><br/>";
                    sBody += "<a href=\"http://www.golfclubsite.example/memberreg.aspx?Email="
                             + GenFuncs.Encrypt(txtInviteEmail.Value) + "&ClubId=" + GenFuncs.Encrypt(ViewState["Id"].ToString())
                             + "\"> Click Here </a>";

                    Email email = new Email();
                    email.To = txtInviteEmail.Value.Trim();
                    email.Subject = "Social Golf League Invitation";
                    email.SMesssage = sBody;
                    email.SendEmail();

                    lblMessage.Text = "Invitation sent successfully!";
                    lblMessage.ForeColor = System.Drawing.Color.SkyBlue;
                }
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Only View is handled. It encrypts the member Id from hidden cell 10 into the
        /// MemberReg.aspx query.
        /// </summary>
        protected void DgMembers_OnItemCommand(object source, DataGridCommandEventArgs e)
        {
            switch (e.CommandName)
            {
                case "View":
                    Response.Redirect("MemberReg.aspx?Id=" + GenFuncs.Encrypt(e.Item.Cells[10].Text));
                    break;
            }
        }

        protected void btnReg_OnClick(object sender, EventArgs e)
        {
            // Needs ViewState["Id"] to hold the current club Id, which is encrypted into the
            // ClubId query value.
            Response.Redirect("MemberReg.aspx?AddNew=Yes&ClubId=" + GenFuncs.Encrypt(ViewState["Id"].ToString()));
        }
    }
}
