global using Xunit;
using System.Net;
using System.Text.RegularExpressions;

namespace VELDEVIA.Tests;

// Drives the running site as a browser does: GET a page, POST its form back with the hidden fields.
public class Browser
{
    public static readonly string Site = Environment.GetEnvironmentVariable("VELDEVIA_URL") ?? "http://127.0.0.1:8080/";
    /// <summary>
    /// Masked to 24 bits, so the value stays positive. Each run starts from its own point, so
    /// addresses from earlier runs don't collide.
    /// </summary>
    static int _unique = Environment.TickCount & 0xffffff;
    /// <summary>
    /// The cookie container holds the session cookie, so each Browser is one logged-in user. Use a
    /// separate Browser for another user.
    /// </summary>
    readonly HttpClient _client = new HttpClient(new HttpClientHandler { CookieContainer = new CookieContainer() })
        { BaseAddress = new Uri(Site), Timeout = TimeSpan.FromMinutes(3) };

    public string Html { get; private set; } = "";
    public Uri Url { get; private set; }

    // An address that no other test uses, e.g. "cap1234@test.example".
    public static string NewEmail(string who) => who + Interlocked.Increment(ref _unique) + "@test.example";

    public async Task<string> Get(string path)
    {
        return Take(await _client.GetAsync(path));
    }

    // Posts the current page's form: its hidden, text and selected values, then the given fields (matched
    // by the end of their name, e.g. "txtEmail"), then the button (a submit name, or a control posted back
    // through __EVENTTARGET when it is not a submit button on the page). Files: field -> (file name, bytes).
    public async Task<string> Post(string button, Dictionary<string, string> fields = null,
        Dictionary<string, (string, byte[])> files = null)
    {
        var values = FormValues();
        foreach (var f in fields ?? new()) values[Name(f.Key)] = f.Value;
        // Only names with a container prefix ("...$btnSave") match. Any other name is posted
        // through __EVENTTARGET.
        var submit = Regex.Match(Html, "<input[^>]*type=\"(submit|image)\"[^>]*name=\"([^\"]*\\$" + Regex.Escape(button) + ")\"");
        if (submit.Success) values[submit.Groups[2].Value] = "1"; // an image button parses its value as the click's x
        else values["__EVENTTARGET"] = Name(button);
        // Always multipart, so files can go with the fields in one post.
        var form = new MultipartFormDataContent();
        foreach (var v in values) form.Add(new StringContent(v.Value), v.Key);
        foreach (var f in files ?? new()) form.Add(new ByteArrayContent(f.Value.Item2), Name(f.Key), f.Value.Item1);
        // The action is HTML-encoded in the markup (& as &amp;) and may be relative, so it is
        // decoded and resolved against the current page.
        var action = WebUtility.HtmlDecode(Regex.Match(Html, "<form[^>]*action=\"([^\"]*)\"").Groups[1].Value);
        return Take(await _client.PostAsync(new Uri(Url, action), form));
    }

    // The control's form name, from the end of its id ("txtEmail" -> "ctl00$ContentPlaceHolder1$txtEmail").
    public string Name(string id)
    {
        // The first matching name on the page wins. An unknown id is returned unchanged and posted
        // under that name.
        var m = Regex.Match(Html, "name=\"([^\"]*[$:]" + Regex.Escape(id) + "|" + Regex.Escape(id) + ")\"");
        return m.Success ? m.Groups[1].Value : id;
    }

    Dictionary<string, string> FormValues()
    {
        var values = new Dictionary<string, string>();
        foreach (Match m in Regex.Matches(Html, "<input[^>]*>"))
        {
            var type = Attr(m.Value, "type") ?? "text";
            var name = Attr(m.Value, "name");
            // Buttons are left out so that only the clicked one posts. Files go through the files
            // argument.
            if (name == null || type is "submit" or "image" or "file" or "button") continue;
            // Unchecked boxes and radios post nothing, as in a browser.
            if (type is "checkbox" or "radio" && !m.Value.Contains("checked")) continue;
            // A checkbox with no value posts "on", as browsers do.
            values[name] = WebUtility.HtmlDecode(Attr(m.Value, "value") ?? (type == "checkbox" ? "on" : ""));
        }
        foreach (Match m in Regex.Matches(Html, "<select[^>]*name=\"([^\"]*)\"[^>]*>(.*?)</select>", RegexOptions.Singleline))
        {
            var option = Regex.Match(m.Groups[2].Value, "<option[^>]*selected[^>]*value=\"([^\"]*)\"|<option[^>]*value=\"([^\"]*)\"[^>]*selected");
            // With nothing selected, a browser posts the first option.
            if (!option.Success) option = Regex.Match(m.Groups[2].Value, "<option[^>]*value=\"([^\"]*)\"");
            if (option.Success) values[m.Groups[1].Value] = WebUtility.HtmlDecode(option.Groups[1].Value + option.Groups[2].Value);
        }
        foreach (Match m in Regex.Matches(Html, "<textarea[^>]*name=\"([^\"]*)\"[^>]*>(.*?)</textarea>", RegexOptions.Singleline))
            values[m.Groups[1].Value] = WebUtility.HtmlDecode(m.Groups[2].Value);
        return values;
    }

    static string Attr(string tag, string name)
    {
        // The leading whitespace keeps "name" from matching inside another attribute such as
        // "data-name".
        var m = Regex.Match(tag, "\\s" + name + "=\"([^\"]*)\"");
        return m.Success ? m.Groups[1].Value : null;
    }

    string Take(HttpResponseMessage response)
    {
        // After redirects this is the final address, so callers can check where a redirect landed.
        Url = response.RequestMessage.RequestUri;
        Html = response.Content.ReadAsStringAsync().Result;
        // A page that writes an exception into a 200 response would pass the status check. The
        // next two checks catch its message and its stack-frame lines.
        Assert.True(response.IsSuccessStatusCode, Url + ": " + (int)response.StatusCode + "\n" + Html);
        Assert.DoesNotContain("Exception:", Html);
        Assert.DoesNotContain("   at ", Html);
        return Html;
    }

    public const string Password = "secret1";
    // A 1x1 PNG to upload as a logo or photo.
    public static readonly byte[] Png = Convert.FromBase64String(
        "iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR42mP8z8BQDwAEhQGAhKmMIQAAAABJRU5ErkJggg==");

    // A new club with its captain, made through ClubMaint.aspx?New=1&NewClub=1 as login.aspx's button opens
    // it; the browser is then logged in as the captain. Returns the captain's email.
    public async Task<string> NewCaptain(string club)
    {
        var email = NewEmail("captain");
        await Get("ClubMaint.aspx?New=1&NewClub=1");
        await Post("btnSave", new()
        {
            ["txtClubName"] = club, ["txtEmail"] = "club@test.example", ["txtContact"] = "0111234567",
            ["txtDescr"] = "A social club", ["txtCaptainFirstName"] = "Cap", ["txtCaptainLastName"] = club,
            ["txtCaptainEmail"] = email, ["txtCaptainContact"] = "0821234567",
            ["txtPassword"] = Password, ["txtPassword2"] = Password,
        });
        Assert.Contains("Club Information saved successfully!", Html);
        return email;
    }

    // The Id query values (encrypted) of the links to a page on the current page, e.g. Links("Leaderboard.aspx").
    public List<string> Links(string page) => Regex.Matches(Html, "href=\"" + Regex.Escape(page) + "\\?([^\"]*)\"")
        .Select(m => WebUtility.HtmlDecode(m.Groups[1].Value)).ToList();

    // Logs in through login.aspx; the page redirects to Home.aspx.
    public async Task Login(string email, string password)
    {
        await Get("login.aspx");
        await Post("btnSubmit", new() { ["Email"] = email, ["Password"] = password });
        // Login counts as done only when the browser lands on Home.aspx.
        Assert.EndsWith("/Home.aspx", Url.AbsolutePath);
    }

    // The path and query of the first link in the last mail to this address (the live site's host dropped).
    public static string MailedLink(string to) => Regex.Match(Mail(to), "href=\"https?://[^/]*/([^\"]*)\"").Groups[1].Value;

    // The last mail to this address.
    public static string Mail(string to)
    {
        var dir = Path.Combine(Environment.GetEnvironmentVariable("VELDEVIA_MAIL") ?? "../../../../../.run/mail", "new");
        // Tries 50 times with 200 ms between tries, about 10 seconds, before giving up.
        for (var i = 0; i < 50; i++, Thread.Sleep(200))
        {
            var mail = Directory.Exists(dir) ? Directory.GetFiles(dir).Select(File.ReadAllText)
                .Where(m => m.Contains(to)).LastOrDefault() : null;
            if (mail != null) return mail;
        }
        throw new Exception("no mail to " + to);
    }
}
