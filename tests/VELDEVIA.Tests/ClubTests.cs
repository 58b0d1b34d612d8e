/*
 * Drives the site through Browser to check clubs and golfers. It covers making a club with its
 * captain and logo, editing it, the read view reached from Home, registering members by captain,
 * mailed invitation or self sign-up, and the pages' validation messages. Most tests start with a
 * fresh captain and unique addresses from NewEmail, so they share no rows and can run in any
 * order. Logins are replayed through Browser.Login whenever a save switches the browser to another
 * account.
 */
using System.Net;
using System.Text;
using System.Text.RegularExpressions;

namespace VELDEVIA.Tests;

// Clubs and golfers (Home, Admin, ClubMaint, MemberReg, ClubMembers).
public class ClubTests
{
    /// <summary>
    /// Builds the files argument for Post, putting the shared one-pixel PNG under the given upload
    /// field.
    /// </summary>
    static Dictionary<string, (string, byte[])> Pic(string field) => new() { [field] = ("pic.png", Browser.Png) };
    internal const string EncryptedOne = "wCbPEj9N5%2BafNvDaYtUNhg%3D%3D"; // GenFuncs.Encrypt("1"): club 1, the "GG" club

    // MemberReg's fields for a golfer.
    static Dictionary<string, string> Golfer(string email, string first = "Gol", string cell = "0821234567", string hcp = "12.5") => new()
    {
        ["txtFirstName"] = first, ["LastName"] = "Fer", ["txtEmail"] = email, ["txtCellPhone"] = cell, ["txtHCP"] = hcp,
        ["txtPassword"] = Browser.Password,
    };

    // The picture an <img runat="server"> shows, fetched to prove the upload landed under the web root.
    static async Task<string> Image(Browser b, string id)
    {
        // The regex expects src to come before id inside the img tag. If no image matches, src is
        // empty and the next assertion fails.
        var src = Regex.Match(b.Html, "<img src=\"([^\"]*)\" id=\"[^\"]*" + id + "\"").Groups[1].Value;
        Assert.StartsWith("images//Propic//pic", src);
        // The picture is fetched with a fresh, logged-out browser. Take then asserts a success
        // status, so the file must be served without a session.
        await new Browser().Get(src);
        return src;
    }

    // The read view of the browser's club (Home's button), with its members grid.
    static async Task ReadView(Browser b)
    {
        await b.Get("Home.aspx");
        await b.Post("btnClub");
        Assert.EndsWith("/ClubMaint.aspx", b.Url.AbsolutePath);
        // DgMembers appears only when the members grid is rendered, which marks the read view as
        // opposed to the edit form.
        Assert.Contains("DgMembers", b.Html);
    }

    [Fact]
    public async Task NewClub_SavesClubLogoAndCaptain_OrRefusesDifferentPasswords()
    {
        var b = new Browser();
        var email = Browser.NewEmail("captain");
        var club = "Logo " + email;
        await b.Get("ClubMaint.aspx?New=1&NewClub=1");
        var f = new Dictionary<string, string>
        {
            ["txtClubName"] = club, ["txtCaptainFirstName"] = "Cap", ["txtCaptainLastName"] = "Tain", ["txtCaptainEmail"] = email,
            ["txtCaptainContact"] = "0821234567", ["txtPassword"] = Browser.Password, ["txtPassword2"] = "other",
        };
        // The first save has mismatched passwords and must be refused before anything is stored.
        await b.Post("btnSave", f);
        Assert.Contains("Passwords do not match.", b.Html);
        f["txtPassword2"] = Browser.Password;
        // Passwords now match but the captain email is empty. The page must refuse the whole club,
        // so the later save can still use this same club name.
        f["txtCaptainEmail"] = ""; // a captain who can't log in saves no club
        await b.Post("btnSave", f);
        Assert.Contains("Captain could not be registered.", b.Html);
        f["txtCaptainEmail"] = email;
        await b.Post("btnSave", f, Pic("flLogo"));
        Assert.Contains("Club Information saved successfully!", b.Html);
        await b.Get("Home.aspx");
        // Home must hold exactly one ClubMaint link, the new club's, or Single throws. Its query
        // carries the encrypted Id.
        await b.Get("ClubMaint.aspx?" + b.Links("ClubMaint.aspx").Single());
        await Image(b, "imgLogo");
    }

    [Fact]
    public async Task ClubEdit_SavesTheChanges()
    {
        var b = new Browser();
        await b.NewCaptain("Edit " + Browser.NewEmail("club"));
        await b.Get("Home.aspx");
        var edit = "ClubMaint.aspx?" + b.Links("ClubMaint.aspx").Single();
        await b.Get(edit);
        // A text file is posted as the logo to check that only pictures are kept. Only the
        // description is changed; every other field is reposted from the form.
        await b.Post("btnSave", new() { ["txtDescr"] = "Edited club" }, new() { ["flLogo"] = ("notes.txt", Encoding.UTF8.GetBytes("no picture")) });
        Assert.Contains("Club Information saved successfully!", b.Html);
        await b.Get(edit);
        Assert.Contains("Edited club</textarea>", b.Html);
        Assert.DoesNotContain(".txt", b.Html); // a file that is no picture is not kept as the logo

        // Logged out, the page only sends the browser to login.aspx.
        var raw = await new HttpClient(new HttpClientHandler { AllowAutoRedirect = false }).GetAsync(Browser.Site + "ClubMaint.aspx");
        // With auto-redirect off, the Location header shows the redirect target directly instead
        // of the followed page.
        Assert.EndsWith("/login.aspx", raw.Headers.Location.ToString());
        Assert.DoesNotContain("Exception", await raw.Content.ReadAsStringAsync());
    }

    [Fact]
    public async Task Home_ListsTheClub_AndItsButtonOpensTheReadView()
    {
        var b = new Browser();
        await b.Get("Home.aspx");
        Assert.EndsWith("/login.aspx", b.Url.AbsolutePath);
        var club = "Home " + Browser.NewEmail("club");
        var email = await b.NewCaptain(club);
        await b.Get("Home.aspx");
        Assert.Contains(club, b.Html);
        await ReadView(b);
        // The captain is listed in the members grid by email.
        Assert.Contains("<td>" + email + "</td>", b.Html);
        // In the read view the club name box is rendered disabled.
        Assert.Matches("txtClubName\"[^>]*disabled", b.Html);
    }

    [Fact]
    public async Task Captain_LogsInAsCaptain_AndReachesAdmin()
    {
        // The name holds '&' and '<' so the tests can check it is HTML-encoded wherever it
        // appears.
        var club = "Admin & <18 holes " + Browser.NewEmail("club");
        var email = await new Browser().NewCaptain(club);
        var b = new Browser();
        await b.Login(email, Browser.Password);
        // Only a captain's menu is expected to carry the Admin link.
        Assert.Contains("href=\"Admin.aspx\"", b.Html);
        await b.Get("Admin.aspx");
        Assert.Contains(WebUtility.HtmlEncode(club), b.Html);
        await b.Get("ClubMaint.aspx?" + b.Links("ClubMaint.aspx").Single());
        Assert.Contains("<td>" + email + "</td>", b.Html);
        await b.Get("Admin.aspx");
        // Admin's schedule button is expected to lead to LeagueSchedule.aspx.
        Assert.Equal("/LeagueSchedule.aspx", await LoginTests.Lands(b, "btnSchedule"));

        // Names with markup characters show as text on every page that lists them, and in the invitation mail.
        var mark = "<18 " + email;
        await b.Get("LeagueMaint.aspx");
        // A league and a tournament are created with names that hold markup characters, so every
        // listing page below has something to encode.
        await b.Post("btnSave", new() { ["txtName"] = "League & " + mark, ["txtStartDate"] = "2030-01-01", ["txtEndDate"] = "2030-12-31",
            ["txtMinRounds"] = "3", ["txtRoundFee"] = "50" });
        await b.Get("Tournament.aspx");
        await b.Post("btnSave", new() { ["txtName"] = "Cup & " + mark, ["txtStartDate"] = "2030-03-01", ["txtEndDate"] = "2030-03-03" });
        await b.Get("Home.aspx");
        // Home must hold exactly one Leaderboard link and one TournamentLeaderBoard link, both
        // belonging to this captain's new events.
        var pages = new[] { "Admin.aspx", "Home.aspx", "Leagues.aspx", "Leaderboard.aspx?" + b.Links("Leaderboard.aspx").Single(),
            "TournamentLeaderBoard.aspx?" + b.Links("TournamentLeaderBoard.aspx").Single() };
        foreach (var page in pages)
        {
            await b.Get(page);
            // The encoded form must be present and the raw form absent. For example, "<18" must
            // appear as "&lt;18" and never as a literal tag.
            Assert.Contains("&amp; " + WebUtility.HtmlEncode(mark), b.Html);
            Assert.DoesNotContain(mark, b.Html);
        }
        await b.Get("Admin.aspx");
        await b.Get("Tournament.aspx?" + b.Links("Tournament.aspx").Single());
        var guest = Browser.NewEmail("guest");
        await b.Post("btnInvite", new() { ["txtInviteEmail"] = guest });
        // The mail body is HTML too, so the tournament name must arrive encoded.
        Assert.Contains("join Cup &amp; " + WebUtility.HtmlEncode(mark) + " tournament", Browser.Mail(guest));
    }

    [Fact]
    public async Task Captain_RegistersMember_AndEditsThemFromTheGrid()
    {
        var b = new Browser();
        var club = "Members " + Browser.NewEmail("club");
        var captain = await b.NewCaptain(club);
        await ReadView(b);
        await b.Post("btnReg");
        // The Reg button moves to MemberReg in add mode for this club, and the club name is shown
        // prefilled.
        Assert.Contains("AddNew=Yes&ClubId=", b.Url.Query);
        Assert.Contains("value=\"" + club + "\"", b.Html);
        var member = Browser.NewEmail("member");
        await b.Post("btnSave", Golfer(member, "Newbie"));
        Assert.Contains("Member registered successfully!", b.Html);
        await b.Login(captain, Browser.Password); // saving logged the browser in as the new member
        await ReadView(b);
        // This finds the edit image button in the member's row. The lazy, single-line match takes
        // the first edit icon after the member's email. The capture starts at DgMembers$, and Post
        // matches it against the end of the submit name.
        var icon = Regex.Match(b.Html, Regex.Escape(member) + "</td>.*?name=\"[^\"]*\\$(DgMembers\\$[^\"]*)\" src=\"images/icon/edit.jpg\"",
            RegexOptions.Singleline).Groups[1].Value;
        await b.Post(icon);
        Assert.EndsWith("/MemberReg.aspx", b.Url.AbsolutePath);
        Assert.Contains("value=\"Newbie\"", b.Html);
        // Only the first name changes; the other fields are reposted from the loaded form.
        await b.Post("btnSave", new() { ["txtFirstName"] = "Renamed" });
        Assert.Contains("Member registered successfully!", b.Html);
        await b.Login(captain, Browser.Password);
        await ReadView(b);
        // The grid shows "first last" followed by the email. The captain's last name is the club
        // name, because NewCaptain sets it that way.
        Assert.Contains("<td>Renamed Fer</td><td>" + member, b.Html);
        Assert.Contains("<td>Cap " + club + "</td><td>" + captain, b.Html);
    }

    [Fact]
    public async Task InvitedGolfer_RegistersFromTheMailedLink()
    {
        var b = new Browser();
        var club = "Invite " + Browser.NewEmail("club");
        await b.NewCaptain(club);
        await ReadView(b);
        var guest = Browser.NewEmail("guest");
        await b.Post("btnInvite", new() { ["txtInviteEmail"] = guest });
        Assert.Contains("Invitation sent successfully!", b.Html);
        var g = new Browser();
        // MailedLink drops the mailed host, so the relative path is requested on the site under
        // test.
        await g.Get(Browser.MailedLink(guest));
        Assert.Contains("value=\"" + club + "\"", g.Html);
        await g.Post("btnSave", Golfer(guest));
        Assert.Contains("Member registered successfully!", g.Html);
        await new Browser().Login(guest, Browser.Password);
        await ReadView(b);
        Assert.Contains("<td>" + guest + "</td>", b.Html);

        // A golfer who has an account logs in before the link lets them join, and their edits are saved.
        var known = await new Browser().NewCaptain("Known " + Browser.NewEmail("club"));
        // This invites an address that already has an account, namely another club's captain.
        await b.Post("btnInvite", new() { ["txtInviteEmail"] = known });
        var k = new Browser();
        await k.Get(Browser.MailedLink(known));
        // An existing account must log in first, so the mailed link alone leads to login.aspx.
        Assert.EndsWith("/login.aspx", k.Url.AbsolutePath);
        await k.Login(known, Browser.Password);
        await k.Get(Browser.MailedLink(known));
        Assert.Contains("value=\"" + club + "\"", k.Html);
        await k.Post("btnSave", new() { ["txtFirstName"] = "Joined" });
        Assert.Contains("Member registered successfully!", k.Html);
        await ReadView(b);
        // The joined golfer's last name is the other club's name, "Known …", taken from
        // NewCaptain.
        Assert.Contains("<td>Joined Known ", b.Html);
    }

    [Fact]
    public async Task NewGolfer_WithPhoto_GoesOnToMakeTheirClub()
    {
        var b = new Browser();
        var email = Browser.NewEmail("golfer");
        await b.Get("MemberReg.aspx?New=1");
        // The upper-case .PNG extension checks that a picture is accepted regardless of the
        // extension's case.
        await b.Post("btnSave", Golfer(email), new() { ["flLogo"] = ("pic.PNG", Browser.Png) });
        // After sign-up the golfer is sent on to create a club, with the email carried in the
        // query.
        Assert.Equal("/ClubMaint.aspx?New=1&Email=" + email, b.Url.PathAndQuery);
        var other = new Browser(); // the address alone logs nobody in
        await other.Get(b.Url.PathAndQuery);
        Assert.EndsWith("/login.aspx", other.Url.AbsolutePath);
        var club = "Own " + email;
        // Only the club name is given; the rest of the club form is reposted as loaded.
        await b.Post("btnSave", new() { ["txtClubName"] = club });
        Assert.Contains("Club Information saved successfully!", b.Html);
        await b.Get("Home.aspx");
        Assert.Contains(club, b.Html);
        await b.Get("MemberReg.aspx");
        Assert.Contains("value=\"" + email + "\"", b.Html);
        await Image(b, "imgprofile");
        var state = Regex.Match(b.Html, "id=\"__VIEWSTATE\" value=\"([^\"]*)\"").Groups[1].Value;
        // The view state is base64-decoded and searched for the password, to show that the
        // password is not echoed back into the page state.
        Assert.DoesNotContain(Browser.Password, Encoding.UTF8.GetString(Convert.FromBase64String(state)));
    }

    [Fact]
    public async Task MemberReg_RefusesNonNumbersAndAnEmptyPassword()
    {
        var b = new Browser();
        await b.Get("MemberReg.aspx?New=1");
        // Each attempt uses a fresh email, so a refusal can only come from the bad field and not
        // from a duplicate address.
        await b.Post("btnSave", Golfer(Browser.NewEmail("golfer"), hcp: "abc"));
        Assert.Contains("Handicap value must be an number.", b.Html);
        await b.Post("btnSave", Golfer(Browser.NewEmail("golfer"), cell: "abc"));
        Assert.Contains("Contact value must be a number.", b.Html);
        var f = Golfer(Browser.NewEmail("golfer"));
        // Every other field is valid, so the empty password alone must block registration.
        f["txtPassword"] = "";
        await b.Post("btnSave", f);
        Assert.Contains("Please enter your password.", b.Html);
        Assert.DoesNotContain("Member registered successfully!", b.Html);
    }

    [Fact]
    public async Task ClubOneGolfer_SavesTheLongProfile()
    {
        var b = new Browser();
        await b.NewCaptain("GG " + Browser.NewEmail("club"));
        // Club 1 has a longer registration form with extra fields such as Twitter, so its presence
        // is asserted first.
        await b.Get("MemberReg.aspx?AddNew=Yes&ClubId=" + EncryptedOne);
        Assert.Contains("Twitter", b.Html);
        var email = Browser.NewEmail("gg");
        var f = Golfer(email);
        f["Twitter"] = "@gg_golfer";
        f["Nemesis"] = "Bunkers";
        await b.Post("btnSave", f);
        Assert.Contains("Member registered successfully!", b.Html);
        var g = new Browser();
        await g.Login(email, Browser.Password);
        await g.Get("MemberReg.aspx");
        // The extra fields must survive the save and show again when the golfer opens their own
        // profile.
        Assert.Contains("value=\"@gg_golfer\"", g.Html);
        Assert.Contains("value=\"Bunkers\"", g.Html);
    }

    [Fact]
    public async Task ClubMembers_ShowsItsInviteBox()
    {
        var b = new Browser();
        await b.Get("ClubMembers.aspx");
        // The page is fetched without logging in, and it must still render the invite box and
        // button.
        Assert.Contains("txtEmail", b.Html);
        Assert.Contains("btnInvite", b.Html);
    }
}
