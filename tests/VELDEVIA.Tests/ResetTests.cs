/*
 * Drives the password reset flow through Reset.aspx and the link mailed to the golfer.
 * OpenMailedLink asks for a reset for a fresh captain and opens the mailed link in a logged-out
 * browser, and both tests post btnReset from that page. One test checks that a matched pair of
 * passwords becomes the login password and that the link then lapses. The other checks each error
 * message and ends with a mismatched pair.
 */
namespace VELDEVIA.Tests;

public class ResetTests
{
    // A golfer who asked for a reset, in a logged-out browser on the page of the mailed link.
    static async Task<(Browser, string)> OpenMailedLink()
    {
        // An 8-character slice of a hyphen-free Guid gives each run its own club name.
        var email = await new Browser().NewCaptain("Reset " + Guid.NewGuid().ToString("N")[..8]);
        var b = new Browser();
        await b.Get("Reset.aspx");
        await b.Post("btnSubmit", new() { ["Email"] = email });
        Assert.Contains("Password reset link has been sent to your email address...", b.Html);
        var link = Browser.MailedLink(email);
        Assert.StartsWith("reset.aspx?Email=", link);
        await b.Get(link);
        Assert.Contains("password2", b.Html);
        return (b, email);
    }

    [Fact]
    public async Task MailedLinkSetsTheNewPassword()
    {
        var (b, email) = await OpenMailedLink();
        await b.Post("btnReset", new() { ["password"] = "newpass9", ["password2"] = "newpass9" });
        Assert.Contains("Paasword reset successfully!", b.Html);
        await new Browser().Login(email, "newpass9");
        await b.Get(Browser.MailedLink(email)); // the link lapses once used
        Assert.Contains("This password reset link has expired ...", b.Html);
        // The lapsed link no longer offers the second password field, so no new password can be
        // posted from it.
        Assert.DoesNotContain("password2", b.Html);
    }

    [Fact]
    public async Task MistakesShowTheirMessages()
    {
        var b = new Browser();
        await b.Get("Reset.aspx");
        await b.Post("btnSubmit", new() { ["Email"] = "" });
        Assert.Contains("Please enter your email address...", b.Html);
        await b.Post("btnSubmit", new() { ["Email"] = Browser.NewEmail("nobody") });
        Assert.Contains("Email address not found ...", b.Html);
        var (r, email) = await OpenMailedLink();
        await r.Post("btnReset", new() { ["password"] = "one1", ["password2"] = "two2" });
        Assert.Contains("Passwords do not match.", r.Html);
        // The mismatched pair was refused, so the password given when the captain was made still
        // logs in.
        await new Browser().Login(email, Browser.Password);
    }
}
