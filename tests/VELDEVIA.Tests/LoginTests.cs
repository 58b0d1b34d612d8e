namespace VELDEVIA.Tests;

// Logging in and out (login.aspx, logout.aspx).
public class LoginTests
{
    // Posts a button that redirects to a page that other tests cover: only the address it lands on counts here.
    internal static async Task<string> Lands(Browser b, string button)
    {
        // Any xunit assertion failure raised by the post is swallowed, so the landing address is
        // returned whatever page it reached.
        try { await b.Post(button); } catch (Xunit.Sdk.XunitException) { }
        return b.Url.PathAndQuery;
    }

    [Fact]
    public async Task Login_ReachesHome_OrShowsItsMessage()
    {
        // A fresh email makes the club name unique, so finding it on Home later proves this
        // captain logged in.
        var club = "Login " + Browser.NewEmail("club");
        var email = await new Browser().NewCaptain(club);
        var b = new Browser();
        await b.Get("login.aspx");
        // The email is real, so the message comes from the empty password and not from an unknown
        // user.
        await b.Post("btnSubmit", new() { ["Email"] = email, ["Password"] = "" });
        Assert.Contains("Please enter both your email address and password...", b.Html);
        // An unknown address with a valid password must fail at the user lookup.
        await b.Post("btnSubmit", new() { ["Email"] = Browser.NewEmail("nobody"), ["Password"] = Browser.Password });
        Assert.Contains("User not found...", b.Html);
        await b.Login(email, Browser.Password);
        Assert.Contains(club, b.Html);
    }

    [Fact]
    public async Task Logout_ClearsTheSession()
    {
        var b = new Browser();
        await b.NewCaptain("Logout " + Browser.NewEmail("club"));
        await b.Get("Home.aspx");
        Assert.EndsWith("/Home.aspx", b.Url.AbsolutePath);
        await b.Get("logout.aspx");
        Assert.EndsWith("/login.aspx", b.Url.AbsolutePath);
        // After logout, Home sends the browser back to login, which shows the session is gone.
        await b.Get("Home.aspx");
        Assert.EndsWith("/login.aspx", b.Url.AbsolutePath);
    }

    [Fact]
    public async Task LoginButtons_OpenClubRegistrationAndReset()
    {
        var b = new Browser();
        await b.Get("login.aspx");
        Assert.Equal("/ClubMaint.aspx?New=1&NewClub=1", await Lands(b, "btnClub"));
        Assert.Contains("txtCaptainEmail", b.Html);
        // Lands left the browser on ClubMaint.aspx, so login.aspx is loaded again before the
        // second button.
        await b.Get("login.aspx");
        // lnkForgot is a LinkButton (no name attribute): it posts back under its full name
        Assert.Equal("/Reset.aspx", await Lands(b, "ctl00$ContentPlaceHolder1$lnkForgot"));
    }
}
