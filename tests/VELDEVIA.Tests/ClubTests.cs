using System.Text.RegularExpressions;

namespace VELDEVIA.Tests;

// Issue 3: clubs and golfers (Home, Admin, ClubMaint, MemberReg, ClubMembers).
public class ClubTests
{
    static Dictionary<string, (string, byte[])> Pic(string field) => new() { [field] = ("pic.png", Browser.Png) };
    const string EncryptedOne = "wCbPEj9N5%2BafNvDaYtUNhg%3D%3D"; // GenFuncs.Encrypt("1"): club 1, the "GG" club

    // MemberReg's fields for a golfer.
    static Dictionary<string, string> Golfer(string email, string first = "Gol", string cell = "0821234567", string hcp = "12.5") => new()
    {
        ["txtFirstName"] = first, ["LastName"] = "Fer", ["txtEmail"] = email, ["txtCellPhone"] = cell, ["txtHCP"] = hcp,
        ["txtPassword"] = Browser.Password,
    };

    // The picture an <img runat="server"> shows, fetched to prove the upload landed under the web root.
    static async Task<string> Image(Browser b, string id)
    {
        var src = Regex.Match(b.Html, "<img src=\"([^\"]*)\" id=\"[^\"]*" + id + "\"").Groups[1].Value;
        Assert.StartsWith("images//Propic//pic", src);
        await new Browser().Get(src);
        return src;
    }

    // The read view of the browser's club (Home's button), with its members grid.
    static async Task ReadView(Browser b)
    {
        await b.Get("Home.aspx");
        await b.Post("btnClub");
        Assert.EndsWith("/ClubMaint.aspx", b.Url.AbsolutePath);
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
        await b.Post("btnSave", f);
        Assert.Contains("Passwords do not match.", b.Html);
        f["txtPassword2"] = Browser.Password;
        await b.Post("btnSave", f, Pic("flLogo"));
        Assert.Contains("Club Information saved successfully!", b.Html);
        await b.Get("Home.aspx");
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
        await b.Post("btnSave", new() { ["txtDescr"] = "Edited club" });
        Assert.Contains("Club Information saved successfully!", b.Html);
        await b.Get(edit);
        Assert.Contains("Edited club</textarea>", b.Html);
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
        Assert.Contains("<td>" + email + "</td>", b.Html);
        Assert.Matches("txtClubName\"[^>]*disabled", b.Html);
    }

    [Fact]
    public async Task Captain_LogsInAsCaptain_AndReachesAdmin()
    {
        var club = "Admin " + Browser.NewEmail("club");
        var email = await new Browser().NewCaptain(club);
        var b = new Browser();
        await b.Login(email, Browser.Password);
        Assert.Contains("href=\"Admin.aspx\"", b.Html);
        await b.Get("Admin.aspx");
        Assert.Contains(club, b.Html);
        await b.Get("ClubMaint.aspx?" + b.Links("ClubMaint.aspx").Single());
        Assert.Contains("<td>" + email + "</td>", b.Html);
        await b.Get("Admin.aspx");
        Assert.Equal("/LeagueSchedule.aspx", await LoginTests.Lands(b, "btnSchedule"));
    }

    [Fact]
    public async Task Captain_RegistersMember_AndEditsThemFromTheGrid()
    {
        var b = new Browser();
        var club = "Members " + Browser.NewEmail("club");
        var captain = await b.NewCaptain(club);
        await ReadView(b);
        await b.Post("btnReg");
        Assert.Contains("AddNew=Yes&ClubId=", b.Url.Query);
        Assert.Contains("value=\"" + club + "\"", b.Html);
        var member = Browser.NewEmail("member");
        await b.Post("btnSave", Golfer(member, "Newbie"));
        Assert.Contains("Member registered successfully!", b.Html);
        await b.Login(captain, Browser.Password); // saving logged the browser in as the new member
        await ReadView(b);
        var icon = Regex.Match(b.Html, Regex.Escape(member) + "</td>.*?name=\"[^\"]*\\$(DgMembers\\$[^\"]*)\" src=\"images/icon/edit.jpg\"",
            RegexOptions.Singleline).Groups[1].Value;
        await b.Post(icon);
        Assert.EndsWith("/MemberReg.aspx", b.Url.AbsolutePath);
        Assert.Contains("value=\"Newbie\"", b.Html);
        await b.Post("btnSave", new() { ["txtFirstName"] = "Renamed" });
        Assert.Contains("Member registered successfully!", b.Html);
        await b.Login(captain, Browser.Password);
        await ReadView(b);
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
        await g.Get(Browser.MailedLink(guest));
        Assert.Contains("value=\"" + club + "\"", g.Html);
        await g.Post("btnSave", Golfer(guest));
        Assert.Contains("Member registered successfully!", g.Html);
        await new Browser().Login(guest, Browser.Password);
        await ReadView(b);
        Assert.Contains("<td>" + guest + "</td>", b.Html);
    }

    [Fact]
    public async Task NewGolfer_WithPhoto_GoesOnToMakeTheirClub()
    {
        var b = new Browser();
        var email = Browser.NewEmail("golfer");
        await b.Get("MemberReg.aspx?New=1");
        await b.Post("btnSave", Golfer(email), Pic("flLogo"));
        Assert.Equal("/ClubMaint.aspx?New=1&Email=" + email, b.Url.PathAndQuery);
        var club = "Own " + email;
        await b.Post("btnSave", new() { ["txtClubName"] = club });
        Assert.Contains("Club Information saved successfully!", b.Html);
        await b.Get("Home.aspx");
        Assert.Contains(club, b.Html);
        await b.Get("MemberReg.aspx");
        Assert.Contains("value=\"" + email + "\"", b.Html);
        await Image(b, "imgprofile");
    }

    [Fact]
    public async Task MemberReg_RefusesNonNumbers()
    {
        var b = new Browser();
        await b.Get("MemberReg.aspx?New=1");
        await b.Post("btnSave", Golfer(Browser.NewEmail("golfer"), hcp: "abc"));
        Assert.Contains("Handicap value must be an number.", b.Html);
        await b.Post("btnSave", Golfer(Browser.NewEmail("golfer"), cell: "abc"));
        Assert.Contains("Contact value must be a number.", b.Html);
        Assert.DoesNotContain("Member registered successfully!", b.Html);
    }

    [Fact]
    public async Task ClubOneGolfer_SavesTheLongProfile()
    {
        var b = new Browser();
        await b.NewCaptain("GG " + Browser.NewEmail("club"));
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
        Assert.Contains("value=\"@gg_golfer\"", g.Html);
        Assert.Contains("value=\"Bunkers\"", g.Html);
    }

    [Fact]
    public async Task ClubMembers_ShowsItsInviteBox()
    {
        var b = new Browser();
        await b.Get("ClubMembers.aspx");
        Assert.Contains("txtEmail", b.Html);
        Assert.Contains("btnInvite", b.Html);
    }
}
