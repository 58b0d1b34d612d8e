/// <summary>
/// Bundles recipient, subject and message, and sends them through GenFuncs.SendEmail.
/// </summary>
public class Email
{
    public string To;
    public string Subject;
    public string SMesssage;

    public bool SendEmail()
    {
        return GenFuncs.SendEmail(To, Subject, SMesssage);
    }
}
