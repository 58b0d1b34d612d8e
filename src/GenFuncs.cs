/*
 * Gathers static helpers used across the site: a short time-based code, photo-path and per-feature
 * comment writes and reads through DAL, file-type checks and uploads, outgoing mail, size
 * formatting, number and date checks, cell-number fixing and string encryption. Comment insert and
 * select pick a stored procedure by an exact, case-sensitive feature string such as "CDReview" or
 * "video", and an unmatched feature does no database work. UploadFile cleans the name with
 * ReplaceFunnyCharacters and checks the type with the IsImage/Audio/VideoFile tests before saving.
 * Encrypt and Decrypt derive the same AES key and IV from two app settings, so text encrypted by
 * one is read back by the other. Many helpers catch every exception and report failure through
 * their return value (false, an empty string or an error text) instead of throwing.
 */
using System;
using System.Configuration;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Web;

/// <summary>
/// Every member is static and the class holds no fields. Each database helper creates its own DAL.
/// </summary>
public class GenFuncs
{
    /// <summary>
    /// Returns a 10-character code built from five two-character parts: the first two digits of the
    /// tick count, then count, hour, millisecond and second. A one-digit part is doubled, and a
    /// longer one is cut to its first two characters. Example: count 7 at 14:03:05.345 with ticks
    /// starting "63" gives "63"+"77"+"14"+"34"+"55" = "6377143455". DateTime.Now is read separately
    /// for each part, so the parts may come from slightly different instants.
    /// </summary>
    public static string GenCode(Int32 count)
    {
        string sCount = count.ToString();
        string sHour = DateTime.Now.Hour.ToString();
        string sSecond = DateTime.Now.Second.ToString();
        string sMillisecond = DateTime.Now.Millisecond.ToString();
        string sTicks = DateTime.Now.Ticks.ToString();

        if (sHour.Length == 1)
        {
            sHour = sHour + sHour;
        }

        if (sCount.Length == 1)
        {
            sCount = sCount + sCount;
        }
        else if (sCount.Length > 1)
        {
            sCount = sCount.Substring(0, 2);
        }

        if (sSecond.Length == 1)
        {
            sSecond = sSecond + sSecond;
        }

        if (sMillisecond.Length == 1)
        {
            sMillisecond = sMillisecond + sMillisecond;
        }
        else if (sMillisecond.Length > 1)
        {
            // Milliseconds keep their leading digits: 345 becomes "34", 50 stays "50" and 5
            // becomes "55".
            sMillisecond = sMillisecond.Substring(0, 2);
        }

        if (sTicks.Length == 1)
        {
            sTicks = sTicks + sTicks;
        }
        else if (sTicks.Length > 1)
        {
            // For any current date the tick count has 18 digits, so this branch gives its two
            // leading digits.
            sTicks = sTicks.Substring(0, 2);
        }

        return (sTicks + sCount + sHour + sMillisecond + sSecond);

    }
    //Method to add a user photo
    public static bool Add_UserPhoto(string sConnectionString, string sUserId, string sUserPath, Int32 MakeProfile)
    {
        // True only means ExecuterWriter returned without throwing; any exception is caught and
        // turned into false.
        try
        {
            DAL oDAL = new DAL();

            // MakeProfile 1 passes "true" as the third value; any other number passes "false".
            if (MakeProfile == 1)
            {
                oDAL.ExecuterWriter(sConnectionString, "Sp_Insert_ProfilePic",
                                  oDAL.Pramz(sUserId, sUserPath, "true"));
            }
            else
            {
                oDAL.ExecuterWriter(sConnectionString, "Sp_insert_ProfilePic",
                                       oDAL.Pramz(sUserId, sUserPath, "false"));
            }
            return true;
        }
        catch (Exception ex)
        {
            return false;
        }

    }

    //Method to Add a Comment
    public static bool InsertComments(string Conn, string sFeature, string sUserName, string sComment, string sId)
    {
        try
        {
            DAL ADal = new DAL();
            // Each feature names its own procedure and hands Pramz the values in its own order.
            // CDReview passes user, comment, id; Mp3 passes user, id, comment; News,
            // ArtistProfile, Swag and video pass id, user, comment. Feature names are matched
            // exactly, including case.
            if (sFeature == "CDReview")
            {
                ADal.ExecuterWriter(Conn, "Sp_Insert_CdReview_Comment", ADal.Pramz(sUserName, sComment,sId));
            }
            else if (sFeature == "Mp3")
            {
                ADal.ExecuterWriter(Conn, "sp_Mp3Comment_Insert", ADal.Pramz(sUserName,sId,sComment));
            }
            else if (sFeature == "News")
            {
                ADal.ExecuterWriter(Conn, "sp_NewsComments_Insert", ADal.Pramz(sId,sUserName, sComment));
            }
            else if (sFeature == "ArtistProfile")
            {
                ADal.ExecuterWriter(Conn, "sp_ArtistProfileComments_Insert", ADal.Pramz(sId,sUserName, sComment));
            }
            else if (sFeature == "Swag")
            {
                ADal.ExecuterWriter(Conn, "sp_SneakComments_Insert", ADal.Pramz(sId, sUserName, sComment));
            }
            else if (sFeature == "video")
            {
                ADal.ExecuterWriter(Conn, "sp_VideoComment_Insert", ADal.Pramz(sId, sUserName,sComment));
            }
            // An unrecognised feature writes nothing but still returns true.
            return true;
        }
        catch (Exception ex)
        {
            return false;
        }
    }
    //Method to Get all Comments
    public static string Select_Comments(string Conn, string sFeature, string sId)
    {
        try
        {
            DAL ADal = new DAL();
            SqlDataReader sdr;
            // Stays empty, and is returned empty, when the feature is unknown or the procedure
            // yields no rows.
            string sComment = "";
            string UserName = "";
            if (sFeature == "CDReview")
            {
                sdr = ADal.OpenReader(Conn, "Sp_Select_CdReview_Comments", ADal.Pramz(sId));
                // The first row starts the markup and the loop appends every later row, so entries
                // appear in the order the procedure returns them.
                if (sdr.Read())
                {
                    // For a DBNull value ToString() gives an empty string, so missing and blank
                    // names both become "Anonymous". The name and the comment text are
                    // HTML-encoded before they go into the markup.
                    if (sdr["UserName"].ToString() != "" && sdr["UserName"] != null)
                    {
                        UserName = HttpUtility.HtmlEncode(sdr["UserName"].ToString());
                    }
                    else
                    {
                        UserName = "Anonymous";
                    }
                    // Only the avatar's src depends on Image. An empty or DBNull image falls back
                    // to Images/Default.jpg.
                    if (sdr["Image"].ToString() != "" && sdr["Image"] != null)
                    {
                        sComment = "<div><div class=\"avatar\"><img height=\"75px\" width=\"75px\" title=\"avatar image\" alt=\"avatar image\" src=\""
                                    + sdr["Image"] + "\"/>";
                        sComment = sComment + "</div><div><div class=\"quiet\">" + sdr["DateCreated"] + "</div><b>" + UserName + ": </b> " + HttpUtility.HtmlEncode(sdr["Comment"].ToString()) + "<br/>" +
                                                     "</Div><div class=\"clear\"></div></Div> <br/>";
                    }
                    else
                    {
                        sComment = "<div><div class=\"avatar\"><img height=\"75px\" width=\"75px\" title=\"avatar image\" alt=\"avatar image\" src=\"Images/Default.jpg\"/>";
                        sComment = sComment + "</div><div><div class=\"quiet\">" + sdr["DateCreated"] + "</div><b>" + UserName + ": </b> " + HttpUtility.HtmlEncode(sdr["Comment"].ToString()) + "<br/>" +
                                                     "</Div><div class=\"clear\"></div></Div> <br/>";
                    }
                    while (sdr.Read())
                    {

                        if (sdr["UserName"].ToString() != "" && sdr["UserName"] != null)
                        {
                            UserName = HttpUtility.HtmlEncode(sdr["UserName"].ToString());
                        }
                        else
                        {
                            UserName = "Anonymous";
                        }
                        if (sdr["Image"].ToString() != "" && sdr["Image"] != null)
                        {
                            // Later CDReview rows use shorter markup than the first row, without
                            // its outer wrapper div.
                            sComment = sComment + "<div class=\"avatar\"><img height=\"75px\" width=\"75px\" title=\"avatar image\" alt=\"avatar image\" src=\""
                                                    + sdr["Image"] + "\"/>";
                            sComment = sComment + "</div><div><div class=\"quiet\">" + sdr["DateCreated"] + "</div><b>" + UserName + ": </b> " + HttpUtility.HtmlEncode(sdr["Comment"].ToString()) + "<br/>" + 
                                                             "</Div><div class=\"clear\"></div> <br/>";
                        }
                        else
                        {
                            sComment = sComment + "<div class=\"avatar\"><img height=\"75px\" width=\"75px\" title=\"avatar image\" alt=\"avatar image\" src=\"Images/Default.jpg\"/>";
                            sComment = sComment + "</div><div><div class=\"quiet\">" + sdr["DateCreated"] + "</div><b>" + UserName + ": </b> " + HttpUtility.HtmlEncode(sdr["Comment"].ToString()) + "<br/>" + 
                                                                        "</Div><div class=\"clear\"></div> <br/><br/><br/>";

                        }

                    }
                }
                sdr.Close();
                sdr = null;
            }
            else if (sFeature == "Mp3")
            {
                // The Mp3 branch matches the News markup, except that its first row with an image
                // has no avatar class on the image wrapper.
                sdr = ADal.OpenReader(Conn, "Sp_Mp3_Comments_Select", ADal.Pramz(sId));
                if (sdr.Read())
                {

                    if (sdr["UserName"].ToString() != "" && sdr["UserName"] != null)
                    {
                        UserName = HttpUtility.HtmlEncode(sdr["UserName"].ToString());
                    }
                    else
                    {
                        UserName = "Anonymous";
                    }
                    if (sdr["Image"].ToString() != "" && sdr["Image"] != null)
                    {
                        sComment = "<div><div><img height=\"75px\" width=\"75px\" title=\"avatar image\" alt=\"avatar image\" src=\""
                                    + sdr["Image"] + "\"/>";
                        sComment = sComment + "</div><div><div class=\"quiet\">" + sdr["DateCreated"] + "</div><b>" + UserName + ": </b> " + HttpUtility.HtmlEncode(sdr["Comment"].ToString()) + "<br/>" +
                                                     "</Div><div class=\"clear\"></div></Div> <br/><br/><br/>";
                    }
                    else
                    {
                        sComment = "<div><div class=\"avatar\"><img height=\"75px\" width=\"75px\" title=\"avatar image\" alt=\"avatar image\" src=\"Images/Default.jpg\"/>";
                        sComment = sComment + "</div><div><div class=\"quiet\">" + sdr["DateCreated"] + "</div><b>" + UserName + ": </b> " + HttpUtility.HtmlEncode(sdr["Comment"].ToString()) + "<br/>" +
                                                     "</Div><div class=\"clear\"></div></Div> <br/><br/><br/>";

                    }

                    while (sdr.Read())
                    {

                        if (sdr["UserName"].ToString() != "" && sdr["UserName"] != null)
                        {
                            UserName = HttpUtility.HtmlEncode(sdr["UserName"].ToString());
                        }
                        else
                        {
                            UserName = "Anonymous";
                        }
                        if (sdr["Image"].ToString() != "" && sdr["Image"] != null)
                        {
                            sComment = sComment + "<div><div class=\"avatar\"><img height=\"75px\" width=\"75px\" title=\"avatar image\" alt=\"avatar image\" src=\""
                                                    + sdr["Image"] + "\"/>";
                            sComment = sComment + "</div><div><div class=\"quiet\">" + sdr["DateCreated"] + "</div><b>" + UserName + ": </b> " + HttpUtility.HtmlEncode(sdr["Comment"].ToString()) + "<br/>" + 
                                                             "</Div><div class=\"clear\"></div></Div> <br/><br/><br/>";
                        }
                        else
                        {
                            sComment = sComment + "<div><div class=\"avatar\"><img height=\"75px\" width=\"75px\" title=\"avatar image\" alt=\"avatar image\" src=\"Images/Default.jpg\"/>";
                            sComment = sComment + "</div><div><div class=\"quiet\">" + sdr["DateCreated"] + "</div><b>" + UserName + ": </b> " + HttpUtility.HtmlEncode(sdr["Comment"].ToString()) + "<br/>" + 
                                                                        "</Div><div class=\"clear\"></div></Div> <br/><br/><br/>";

                        }

                    }
                }
                sdr.Close();
                sdr = null;
            }
            else if (sFeature == "News")
            {
                // News, ArtistProfile and Swag build identical markup and differ only in the
                // procedure they call.
                sdr = ADal.OpenReader(Conn, "Sp_NewsComments_Select", ADal.Pramz(sId));
                if (sdr.Read())
                {

                    if (sdr["UserName"].ToString() != "" && sdr["UserName"] != null)
                    {
                        UserName = HttpUtility.HtmlEncode(sdr["UserName"].ToString());
                    }
                    else
                    {
                        UserName = "Anonymous";
                    }
                    if (sdr["Image"].ToString() != "" && sdr["Image"] != null)
                    {
                        sComment = "<div><div class=\"avatar\"><img height=\"75px\" width=\"75px\" title=\"avatar image\" alt=\"avatar image\" src=\""
                                    + sdr["Image"] + "\"/>";
                        sComment = sComment + "</div><div><div class=\"quiet\">" + sdr["DateCreated"] + "</div><b>" + UserName + ": </b> " + HttpUtility.HtmlEncode(sdr["Comment"].ToString()) + "<br/>" +
                                                     "</Div><div class=\"clear\"></div></Div> <br/><br/><br/>";
                    }
                    else
                    {
                        sComment = "<div><div class=\"avatar\"><img height=\"75px\" width=\"75px\" title=\"avatar image\" alt=\"avatar image\" src=\"Images/Default.jpg\"/>";
                        sComment = sComment + "</div><div><div class=\"quiet\">" + sdr["DateCreated"] + "</div><b>" + UserName + ": </b> " + HttpUtility.HtmlEncode(sdr["Comment"].ToString()) + "<br/>" + 
                                                     "</Div><div class=\"clear\"></div></Div> <br/><br/><br/>";

                    }

                    while (sdr.Read())
                    {

                        if (sdr["UserName"].ToString() != "" && sdr["UserName"] != null)
                        {
                            UserName = HttpUtility.HtmlEncode(sdr["UserName"].ToString());
                        }
                        else
                        {
                            UserName = "Anonymous";
                        }
                        if (sdr["Image"].ToString() != "" && sdr["Image"] != null)
                        {
                            sComment = sComment + "<div><div class=\"avatar\"><img height=\"75px\" width=\"75px\" title=\"avatar image\" alt=\"avatar image\" src=\""
                                                    + sdr["Image"] + "\"/>";
                            sComment = sComment + "</div><div><div class=\"quiet\">" + sdr["DateCreated"] + "</div><b>" + UserName + ": </b> " + HttpUtility.HtmlEncode(sdr["Comment"].ToString()) + "<br/>" + 
                                                             "</Div><div class=\"clear\"></div></Div> <br/><br/><br/>";
                        }
                        else
                        {
                            sComment = sComment + "<div><div class=\"avatar\"><img height=\"75px\" width=\"75px\" title=\"avatar image\" alt=\"avatar image\" src=\"Images/Default.jpg\"/>";
                            sComment = sComment + "</div><div><div class=\"quiet\">" + sdr["DateCreated"] + "</div><b>" + UserName + ": </b> " + HttpUtility.HtmlEncode(sdr["Comment"].ToString()) + "<br/>" + 
                                                                        "</Div><div class=\"clear\"></div></Div> <br/><br/><br/>";

                        }

                    }
                }
                sdr.Close();
                sdr = null;
            }
            else if (sFeature == "ArtistProfile")
            {
                sdr = ADal.OpenReader(Conn, "Sp_Select_ArtistProfile_Comments", ADal.Pramz(sId));
                if (sdr.Read())
                {

                    if (sdr["UserName"].ToString() != "" && sdr["UserName"] != null)
                    {
                        UserName = HttpUtility.HtmlEncode(sdr["UserName"].ToString());
                    }
                    else
                    {
                        UserName = "Anonymous";
                    }
                    if (sdr["Image"].ToString() != "" && sdr["Image"] != null)
                    {
                        sComment = "<div><div class=\"avatar\"><img height=\"75px\" width=\"75px\" title=\"avatar image\" alt=\"avatar image\" src=\""
                                    + sdr["Image"] + "\"/>";
                        sComment = sComment + "</div><div><div class=\"quiet\">" + sdr["DateCreated"] + "</div><b>" + UserName + ": </b> " + HttpUtility.HtmlEncode(sdr["Comment"].ToString()) + "<br/>" +
                                                     "</Div><div class=\"clear\"></div></Div> <br/><br/><br/>";
                    }
                    else
                    {
                        sComment = "<div><div class=\"avatar\"><img height=\"75px\" width=\"75px\" title=\"avatar image\" alt=\"avatar image\" src=\"Images/Default.jpg\"/>";
                        sComment = sComment + "</div><div><div class=\"quiet\">" + sdr["DateCreated"] + "</div><b>" + UserName + ": </b> " + HttpUtility.HtmlEncode(sdr["Comment"].ToString()) + "<br/>" +
                                                     "</Div><div class=\"clear\"></div></Div> <br/><br/><br/>";

                    }

                    while (sdr.Read())
                    {

                        if (sdr["UserName"].ToString() != "" && sdr["UserName"] != null)
                        {
                            UserName = HttpUtility.HtmlEncode(sdr["UserName"].ToString());
                        }
                        else
                        {
                            UserName = "Anonymous";
                        }
                        if (sdr["Image"].ToString() != "" && sdr["Image"] != null)
                        {
                            sComment = sComment + "<div><div class=\"avatar\"><img height=\"75px\" width=\"75px\" title=\"avatar image\" alt=\"avatar image\" src=\""
                                                    + sdr["Image"] + "\"/>";
                            sComment = sComment + "</div><div><div class=\"quiet\">" + sdr["DateCreated"] + "</div><b>" + UserName + ": </b> " + HttpUtility.HtmlEncode(sdr["Comment"].ToString()) + "<br/>" + 
                                                             "</Div><div class=\"clear\"></div></Div> <br/><br/><br/>";
                        }
                        else
                        {
                            sComment = sComment + "<div><div class=\"avatar\"><img height=\"75px\" width=\"75px\" title=\"avatar image\" alt=\"avatar image\" src=\"Images/Default.jpg\"/>";
                            sComment = sComment + "</div><div><div class=\"quiet\">" + sdr["DateCreated"] + "</div><b>" + UserName + ": </b> " + HttpUtility.HtmlEncode(sdr["Comment"].ToString()) + "<br/>" + 
                                                                        "</Div><div class=\"clear\"></div></Div> <br/><br/><br/>";

                        }

                    }
                }
                sdr.Close();
                sdr = null;
            }
            else if (sFeature == "Swag")
            {
                sdr = ADal.OpenReader(Conn, "Sp_SneakComments_Select", ADal.Pramz(sId));
                if (sdr.Read())
                {

                    if (sdr["UserName"].ToString() != "" && sdr["UserName"] != null)
                    {
                        UserName = HttpUtility.HtmlEncode(sdr["UserName"].ToString());
                    }
                    else
                    {
                        UserName = "Anonymous";
                    }
                    if (sdr["Image"].ToString() != "" && sdr["Image"] != null)
                    {
                        sComment = "<div><div class=\"avatar\"><img height=\"75px\" width=\"75px\" title=\"avatar image\" alt=\"avatar image\" src=\""
                                    + sdr["Image"] + "\"/>";
                        sComment = sComment + "</div><div><div class=\"quiet\">" + sdr["DateCreated"] + "</div><b>" + UserName + ": </b> " + HttpUtility.HtmlEncode(sdr["Comment"].ToString()) + "<br/>" +
                                                     "</Div><div class=\"clear\"></div></Div> <br/><br/><br/>";
                    }
                    else
                    {
                        sComment = "<div><div class=\"avatar\"><img height=\"75px\" width=\"75px\" title=\"avatar image\" alt=\"avatar image\" src=\"Images/Default.jpg\"/>";
                        sComment = sComment + "</div><div><div class=\"quiet\">" + sdr["DateCreated"] + "</div><b>" + UserName + ": </b> " + HttpUtility.HtmlEncode(sdr["Comment"].ToString()) + "<br/>" +
                                                     "</Div><div class=\"clear\"></div></Div> <br/><br/><br/>";

                    }

                    while (sdr.Read())
                    {

                        if (sdr["UserName"].ToString() != "" && sdr["UserName"] != null)
                        {
                            UserName = HttpUtility.HtmlEncode(sdr["UserName"].ToString());
                        }
                        else
                        {
                            UserName = "Anonymous";
                        }
                        if (sdr["Image"].ToString() != "" && sdr["Image"] != null)
                        {
                            sComment = sComment + "<div><div class=\"avatar\"><img height=\"75px\" width=\"75px\" title=\"avatar image\" alt=\"avatar image\" src=\""
                                                    + sdr["Image"] + "\"/>";
                            sComment = sComment + "</div><div><div class=\"quiet\">" + sdr["DateCreated"] + "</div><b>" + UserName + ": </b> " + HttpUtility.HtmlEncode(sdr["Comment"].ToString()) + "<br/>" + 
                                                             "</Div><div class=\"clear\"></div></Div> <br/><br/><br/>";
                        }
                        else
                        {
                            sComment = sComment + "<div><div class=\"avatar\"><img height=\"75px\" width=\"75px\" title=\"avatar image\" alt=\"avatar image\" src=\"Images/Default.jpg\"/>";
                            sComment = sComment + "</div><div><div class=\"quiet\">" + sdr["DateCreated"] + "</div><b>" + UserName + ": </b> " + HttpUtility.HtmlEncode(sdr["Comment"].ToString()) + "<br/>" + 
                                                                        "</Div><div class=\"clear\"></div></Div> <br/><br/><br/>";

                        }

                    }
                }
                sdr.Close();
                sdr = null;
            }
            else if (sFeature == "video")
            {
                // Video markup leaves out the avatar and quiet classes and the clear div.
                sdr = ADal.OpenReader(Conn, "Sp_Video_Comments_Select", ADal.Pramz(sId));
                if (sdr.Read())
                {
                    if (sdr["UserName"].ToString() != "" && sdr["UserName"] != null)
                    {
                        UserName = HttpUtility.HtmlEncode(sdr["UserName"].ToString());
                    }
                    else
                    {
                        UserName = "Anonymous";
                    }
                    if (sdr["Image"].ToString() != "" && sdr["Image"] != null)
                    {
                        sComment = "<div><div><img height=\"75px\" width=\"75px\" title=\"avatar image\" alt=\"avatar image\" src=\""
                                    + sdr["Image"] + "\"/>";
                        sComment = sComment + "</div><div>" + sdr["DateCreated"] + "</div><b>" + UserName + ": </b> " + HttpUtility.HtmlEncode(sdr["Comment"].ToString()) + "<br/>" +
                                                     "</div> <br/>";
                    }
                    else
                    {
                        // With no image, the first video row shows Logo/Default.png, while later
                        // rows show Images/logo.png.
                        sComment = "<div><div><img height=\"75px\" width=\"75px\" title=\"avatar image\" alt=\"avatar image\" src=\"Logo/Default.png\"/>";
                        sComment = sComment + "</div><div>" + sdr["DateCreated"] + "</div><b>" + UserName + ": </b> " + HttpUtility.HtmlEncode(sdr["Comment"].ToString()) + "<br/>" +
                                                     "</Div> <br/>";

                    }

                    while (sdr.Read())
                    {

                        if (sdr["UserName"].ToString() != "" && sdr["UserName"] != null)
                        {
                            UserName = HttpUtility.HtmlEncode(sdr["UserName"].ToString());
                        }
                        else
                        {
                            UserName = "Anonymous";
                        }
                        if (sdr["Image"].ToString() != "" && sdr["Image"] != null)
                        {
                            sComment = sComment + "<div><div><img height=\"75px\" width=\"75px\" title=\"avatar image\" alt=\"avatar image\" src=\""
                                                    + sdr["Image"] + "\"/>";
                            sComment = sComment + "</div><div><div>" + sdr["DateCreated"] + "</div><b>" + UserName + ": </b> " + HttpUtility.HtmlEncode(sdr["Comment"].ToString()) + "<br/>" +
                                                             "</Div><br/>";
                        }
                        else
                        {
                            sComment = sComment + "<div><div><img height=\"75px\" width=\"75px\" title=\"avatar image\" alt=\"avatar image\" src=\"Images/logo.png\"/>";
                            sComment = sComment + "</div><div>" + sdr["DateCreated"] + "</div><b>" + UserName + ": </b> " + HttpUtility.HtmlEncode(sdr["Comment"].ToString()) + "<br/>" +
                                                                        "</Div> <br/>";

                        }

                    }
                }
                sdr.Close();
                sdr = null;
            }
            return sComment;
        }
        catch (Exception ex)
        {
            // Any failure, including a missing column, yields an empty string, the same result as
            // having no comments.
            return "";
        }
    }
    /// <summary>
    /// Matches the extension exactly, including the leading dot and lower case, so ".JPG" fails
    /// unless the caller lowercases it first, as UploadFile does. A null extension returns false.
    /// </summary>
    public static bool IsImageFile(string sFileExtension)
    {
        try
        {
            if (sFileExtension == ".jpg" || sFileExtension == ".gif" || sFileExtension == ".png" || sFileExtension == ".jpeg")
            {
                return true;
            }
            return false;

        }
        catch (Exception ex)
        {
            return false;
        }
    }
    /// <summary>
    /// Accepts only ".mp3" and ".wma", using the same exact, lower-case matching.
    /// </summary>
    public static bool IsAudioFile(string sFileExtension)
    {
        try
        {
            if (sFileExtension == ".mp3" || sFileExtension == ".wma")
            {
                return true;
            }
            return false;

        }
        catch (Exception ex)
        {
            return false;
        }
    }
    /// <summary>
    /// Accepts seven video extensions and also ".mp3", so an mp3 passes both this check and
    /// IsAudioFile. Which upload branch handles it depends only on the type the caller asks for.
    /// </summary>
    public static bool IsVideoFile(string sFileExtension)
    {
        try
        {
            if (sFileExtension == ".wmv" || sFileExtension == ".3gp" || sFileExtension == ".avi" || sFileExtension == ".flv" || sFileExtension == ".mp4" || sFileExtension == ".mpg"
                                || sFileExtension == ".swf" || sFileExtension == ".mp3")
            {
                return true;
            }
            return false;

        }
        catch (Exception ex)
        {
            return false;
        }
    }
    /// <summary>
    /// Sends an HTML message from a fixed site sender. The parameterless SmtpClient constructor
    /// takes host and port from the application's mail settings configuration, and the password
    /// comes from the SmtpPassword app setting. Any failure, including a malformed address, returns
    /// false.
    /// </summary>
    public static bool SendEmail(string sendto, string Subject, string Body)
    {
        try
        {
            //Send the Message


            string to = sendto;
            string from = "info@webstudio.example";
            string email_body = Body;
            string email_subject = Subject;

            System.Net.Mail.SmtpClient smtpClient = new System.Net.Mail.SmtpClient();
            System.Net.Mail.MailMessage message = new System.Net.Mail.MailMessage
            (from, to, email_subject, email_body);

            // Marks the body as HTML so its markup is rendered, not shown as text.
            message.IsBodyHtml = true;
            smtpClient.Credentials = new System.Net.NetworkCredential("info@webstudio.example", ConfigurationManager.AppSettings["SmtpPassword"]);
            smtpClient.Send(message);

            return true;

        }
        catch (Exception ex)
        {
            return false;
        }

    }

    /// <summary>
    /// Works like SendEmail, but with a caller-given sender, a fixed SMTP host and a separate
    /// account whose password is the MasterSmtpPassword app setting.
    /// </summary>
    public static bool SendMasterEmail(string sendto, string Subject, string Body, string sFrom)
    {
        try
        {
            //Send the Message

            string to = sendto;
            string from = sFrom;
            string email_body = Body;
            string email_subject = Subject;

            System.Net.Mail.SmtpClient smtpClient = new System.Net.Mail.SmtpClient();
            System.Net.Mail.MailMessage message = new System.Net.Mail.MailMessage
            (from, to, email_subject, email_body);

            message.IsBodyHtml = true;
            smtpClient.Host = "203.0.113.20";
            smtpClient.Credentials = new System.Net.NetworkCredential("admin@musicportal.example", ConfigurationManager.AppSettings["MasterSmtpPassword"]);
            smtpClient.Send(message);

            return true;

        }
        catch (Exception ex)
        {
            return false;
        }

    }
    /// <summary>
    /// Divides the byte length by 1024 with integer division until it drops below 1024, counting
    /// the steps to pick the unit. Example: 5,242,880 bytes becomes 5,120 and then 5 after two
    /// steps, so "5 MB"; 1,600 bytes gives "1 KB" because the remainder is dropped. A missing file
    /// makes Length throw, and the catch returns an empty string.
    /// </summary>
    public static string ConvertToMB(FileInfo f)
    {
        try
        {
            String[] sizes = { "B", "KB", "MB", "GB", "TB", "PB", "EB", "ZB", "YB" };
            int order = 0;
            Int64 len = f.Length;
            while (len >= 1024)
            {
                order++;
                len = len / 1024;
            }

            return String.Format("{0} {1}", len, sizes[order]);
        }
        catch (Exception ex)
        {
            return "";
        }
    }

    /// <summary>
    /// Applies the same scaling as ConvertToMB to a byte count given as text. Text that Int64.Parse
    /// rejects returns an empty string, and a negative count is returned unchanged with "B".
    /// </summary>
    public static string ConvertToMB2(string f)
    {
        try
        {
            String[] sizes = { "B", "KB", "MB", "GB", "TB", "PB", "EB", "ZB", "YB" };
            int order = 0;
            Int64 len = Int64.Parse(f);
            while (len >= 1024)
            {
                order++;
                len = len / 1024;
            }

            return String.Format("{0} {1}", len, sizes[order]);
        }
        catch (Exception ex)
        {
            return "";
        }
    }

    //Method that strips special characters from a file name
    public static string ReplaceFunnyCharacters(string sFileName)
    {
        // Each Replace removes every occurrence, so "my-file 2.v1" becomes "myfile2v1". Because
        // dots are removed too, pass the name without its extension and append the extension
        // afterwards, as UploadFile does. A null name throws, since this method catches nothing.
        sFileName = sFileName.Replace("/", "");
        sFileName = sFileName.Replace(".", "");
        sFileName = sFileName.Replace("-", "");
        sFileName = sFileName.Replace(":", "");
        sFileName = sFileName.Replace("+", "");
        sFileName = sFileName.Replace(" ", "");
        sFileName = sFileName.Replace("/", "");
        sFileName = sFileName.Replace("&", "");
        return sFileName;
    }
    //Method to Add File

    public static string UploadFile(System.Web.UI.WebControls.FileUpload fUploader, string sFileTpye, string sFolder, string sPath)
    {
        try
        {
            // A random number below 28,433,234 is appended to each stored name, so repeated
            // uploads of one file usually get different names.
            Random num = new Random();
            Int32 amount = 28433234;
            string sFileExtension;
            Int32 number = num.Next(amount);
            if (fUploader.HasFile)
            {
                // The number is appended before the name is stripped, and the extension is taken
                // separately and lowercased. Example: "My Pic.JPG" with number 12345 gives the
                // name "MyPic12345" and the extension ".jpg".
                string sFileName = System.IO.Path.GetFileNameWithoutExtension(fUploader.FileName) + number;
                sFileName = ReplaceFunnyCharacters(sFileName);
                sFileExtension = System.IO.Path.GetExtension(fUploader.FileName).ToLower();
                // The type string is matched exactly. IMAGE saves under sPath combined with
                // sFolder, while AUDIO, VIDEO and any other type save under fixed roots written
                // into the code and ignore sPath.
                if (sFileTpye == "IMAGE")
                {
                    if (IsImageFile(sFileExtension))
                    {
                        fUploader.SaveAs(System.IO.Path.Combine(sPath, sFolder, sFileName + sFileExtension));
                    }
                    else
                    {
                        return "";
                    }
                }
                else if (sFileTpye == "AUDIO")
                {
                    if (IsAudioFile(sFileExtension))
                    {
                        fUploader.SaveAs("C:\\Domains\\golfleague.example\\wwwroot\\images\\"
                            + sFolder + "\\" + sFileName + sFileExtension);
                    }
                    else
                    {
                        return "";
                    }
                }
                else if (sFileTpye == "VIDEO")
                {
                    if (IsVideoFile(sFileExtension))
                    {
                        fUploader.SaveAs("C:\\Domains\\webstudio.example\\wwwroot\\"
                            + sFolder + "\\" + sFileName + sFileExtension);
                    }
                    else
                    {
                        return "";
                    }
                }
                else
                {
                    // Only the untyped branch reports a missing extension with an error text; the
                    // typed branches return an empty string for it.
                    if (sFileExtension == "")
                    {
                        return "Error: File extension not found";
                    }
                    // The untyped branch accepts any image, audio or video extension.
                    if (!IsImageFile(sFileExtension) && !IsAudioFile(sFileExtension) && !IsVideoFile(sFileExtension))
                    {
                        return "";
                    }
                    fUploader.SaveAs("C:\\Domains\\webstudio.example\\wwwroot\\"
                            + sFolder + "\\" + sFileName + sFileExtension);
                }
                // The returned relative path joins folder and file with "//", as in
                // "photos//MyPic12345.jpg". Callers must tell it apart from the empty string (no
                // file, or a rejected type) and from the two error texts, which start with
                // "Error".
                return sFolder + "//" + sFileName + sFileExtension;
            }
            return "";

        }
        catch (Exception ex)
        {
            // The exception text is returned as a string rather than thrown.
            return "Error : " + ex;
        }
    }
    //Method to check for an int value
    public static bool IsNumber(string sValue)
    {
        // Empty text is rejected first; otherwise Int32.TryParse decides. Null, values outside the
        // Int32 range and decimals such as "1.5" return false, while surrounding white space and a
        // leading sign are allowed.
        if (sValue != "")
        {
            Int32 iValue;
            if (!Int32.TryParse(sValue, out iValue))
            {
                return false;
            }

            return true;
        }

        return false;
    }
    //Method to check for a Decimal value
    public static bool IsDecimal(string sValue)
    {
        // Decimal.TryParse uses the current culture, so whether "1,5" or "1.5" passes depends on
        // the server's culture settings.
        if (sValue != "")
        {
            Decimal iValue;
            if (!Decimal.TryParse(sValue, out iValue))
            {
                return false;
            }

            return true;
        }

        return false;
    }
    //Method to get system parameter
    public static string GetSystemParameter(string sConnectionString, string sName)
    {
        // Nothing is caught here, so a database failure reaches the caller.
        DAL AccessDAL = new DAL();

        return AccessDAL.ExecuteScalar(sConnectionString, "Sp_Select_SystemParameter",
                                      AccessDAL.Pramz(sName));

    }

    /// <summary>
    /// Returns the parsed date, or DateTime.MinValue when the text does not parse, because TryParse
    /// sets its out value to MinValue on failure. Without IsValidateDate, a caller cannot tell a
    /// failed parse from that date.
    /// </summary>
    public static DateTime ValidateDate(string dtDate)
    {

        DateTime temp;
        DateTime.TryParse(dtDate, out temp);
        return temp;

    }

    /// <summary>
    /// Uses the same current-culture DateTime.TryParse as ValidateDate, so the two agree on which
    /// strings count as dates.
    /// </summary>
    public static bool IsValidateDate(string dtDate)
    {

        DateTime temp;
        if (DateTime.TryParse(dtDate, out temp))
        {
            return true;
        }
        return false;
    }

    

    /// <summary>
    /// Encodes the text as UTF-16 bytes, encrypts them with AES and returns the result as Base64.
    /// Every call derives the same key and IV, so equal inputs always give equal outputs. Example:
    /// "Read" becomes 8 bytes, padded to one 16-byte block, which gives 24 Base64 characters.
    /// </summary>
    public static string Encrypt(string clearText)
    {
        byte[] clearBytes = Encoding.Unicode.GetBytes(clearText);
        using (Aes encryptor = Aes.Create())
        {
            // The key and salt come from the EncryptionKey and EncryptionSalt app settings. The
            // salt must be at least 8 ASCII characters, or the Rfc2898DeriveBytes constructor
            // throws.
            Rfc2898DeriveBytes pdb = new Rfc2898DeriveBytes(ConfigurationManager.AppSettings["EncryptionKey"], Encoding.ASCII.GetBytes(ConfigurationManager.AppSettings["EncryptionSalt"]));
            if (encryptor != null)
            {
                // The key must be drawn before the IV: both come from one derived byte stream, 32
                // bytes and then 16. Decrypt repeats this order to get matching values.
                encryptor.Key = pdb.GetBytes(32);
                encryptor.IV = pdb.GetBytes(16);
                using (MemoryStream ms = new MemoryStream())
                {
                    using (CryptoStream cs = new CryptoStream(ms, encryptor.CreateEncryptor(), CryptoStreamMode.Write))
                    {
                        cs.Write(clearBytes, 0, clearBytes.Length);
                        // Closing the CryptoStream flushes the final padded block into the memory
                        // stream, so ms is read only after this.
                        cs.Close();
                    }
                    clearText = Convert.ToBase64String(ms.ToArray());
                }
            }
        }
        return clearText;
    }

    /// <summary>
    /// Reverses Encrypt. Spaces are first turned back into '+', because a Base64 '+' placed
    /// unescaped in a query string comes back as a space. The text is then Base64-decoded,
    /// decrypted with the same derived key and IV, and read as UTF-16. Invalid Base64 throws
    /// FormatException, and nothing here catches it.
    /// </summary>
    public static string Decrypt(string cipherText)
    {
        cipherText = cipherText.Replace(" ", "+");
        byte[] cipherBytes = Convert.FromBase64String(cipherText);
        using (Aes encryptor = Aes.Create())
        {
            Rfc2898DeriveBytes pdb = new Rfc2898DeriveBytes(ConfigurationManager.AppSettings["EncryptionKey"], Encoding.ASCII.GetBytes(ConfigurationManager.AppSettings["EncryptionSalt"]));
            if (encryptor != null)
            {
                encryptor.Key = pdb.GetBytes(32);
                encryptor.IV = pdb.GetBytes(16);
                using (MemoryStream ms = new MemoryStream())
                {
                    using (CryptoStream cs = new CryptoStream(ms, encryptor.CreateDecryptor(), CryptoStreamMode.Write))
                    {
                        cs.Write(cipherBytes, 0, cipherBytes.Length);
                        cs.Close();
                    }
                    cipherText = Encoding.Unicode.GetString(ms.ToArray());
                }
            }
        }
        return cipherText;
    }

    public static string FixCellNo(string sCellNo)
    {
        try
        {
            // Null returns an empty string. An empty string throws on sCellNo[0], and the catch
            // returns it unchanged.
            if (sCellNo == null)
            {
                return "";
            }

            if (sCellNo[0].ToString() == "0")
            {
                // The start index comes from the space-free length but is applied to the original
                // text; spaces are removed afterwards. Example: "082 555 1234" has 10 digits, so
                // the substring from index 1 is "82 555 1234", which becomes "825551234" and then
                // "27825551234". Fewer than 9 digits give a negative index, and the catch returns
                // the input unchanged.
                sCellNo = sCellNo.Substring(sCellNo.Replace(" ", "").Length - 9).Replace(" ", "");
                sCellNo = "27" + sCellNo;


            }
            else if (sCellNo[0].ToString() != "2")
            {
                // Numbers starting with anything but 0 or 2 lose their spaces and get "27" in
                // front: "82 555 1234" becomes "27825551234". Numbers starting with 2 are returned
                // as given, spaces included.
                sCellNo = sCellNo.Replace(" ", "");
                sCellNo = "27" + sCellNo;
            }

            return sCellNo;
        }
        catch (Exception ex)
        {
            return sCellNo;
        }
    }
}
