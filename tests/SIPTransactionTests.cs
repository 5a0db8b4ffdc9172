/*
 * Drives frmSIPTransaction.aspx over HTTP against a site already running at SITE_URL, signing in
 * through SignIn.axd. Site keeps cookies and the last page and path. It rebuilds a postback from
 * the page's enabled hidden and text inputs plus overrides, matching fields by the end of their
 * names. The tests share the site's SQLite data under src/App_Data, read SIPOrders through the
 * sqlite3 tool, and read the error log.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Text.RegularExpressions;
using Xunit;

//A browser's session on the started site
public class Site
{
    /// <summary>
    /// Climbs four folders up from the test binary folder to reach src/App_Data.
    /// </summary>
    public static readonly String AppData = AppDomain.CurrentDomain.BaseDirectory + "/../../../../src/App_Data/";
    private readonly HttpClient objClient = new HttpClient(new HttpClientHandler { CookieContainer = new CookieContainer() }) { BaseAddress = new Uri(Environment.GetEnvironmentVariable("SITE_URL")) };
    private String strPath;
    public String Page;

    public Site(String strUserId, String strPath)
    {
        objClient.DefaultRequestHeaders.Add("User-Agent", "Mozilla/5.0");
        // Signing in first puts the Forms cookie in the CookieContainer, so it goes with each
        // later request.
        Send("SignIn.axd", new Dictionary<String, String> { { "UserId", strUserId } });
        Send(strPath, null);
    }

    public String Send(String strPath, Dictionary<String, String> dicForm)
    {
        this.strPath = strPath;
        // .Result blocks, so each request finishes before the next, and Page holds the HTML that
        // Post, Value and Locked read.
        return Page = (dicForm == null ? objClient.GetAsync(strPath) : objClient.PostAsync(strPath, new FormUrlEncodedContent(dicForm))).Result.Content.ReadAsStringAsync().Result;
    }

    //Posts the enabled inputs and the fields (name endings and values in turn)
    public String Post(params String[] strFields)
    {
        Dictionary<String, String> dicForm = new Dictionary<String, String>();
        // Posting the hidden inputs back lets the server treat the request as a postback. Inputs
        // whose tag contains "disabled" are left out.
        foreach (Match m in Regex.Matches(Page, "<input[^>]*type=\"(hidden|text)\"[^>]*>"))
        {
            if (!m.Value.Contains("disabled"))
            {
                dicForm[Attribute(m.Value, "name")] = Attribute(m.Value, "value");
            }
        }
        for (int i = 0; i < strFields.Length; i += 2)
        {
            // Pairs are read two at a time, and each name ending resolves to the full input name
            // found in Page. For example, "btnSubmit" with "" adds that button so its click runs.
            dicForm[Attribute(Input(strFields[i]), "name")] = strFields[i + 1];
        }
        return Send(strPath, dicForm);
    }

    private static String Attribute(String strTag, String strName)
    {
        // An absent attribute gives an empty string, because an unmatched group's Value is empty.
        return WebUtility.HtmlDecode(Regex.Match(strTag, " " + strName + "=\"([^\"]*)").Groups[1].Value);
    }

    private String Input(String strNameEnding)
    {
        // The ending must sit right before the closing quote, and the first matching input wins.
        return Regex.Match(Page, "<input[^>]*" + Regex.Escape(strNameEnding) + "\"[^>]*>").Value;
    }

    public String Value(String strNameEnding)
    {
        return Attribute(Input(strNameEnding), "value");
    }

    //4 on the confirm view: both rows' amounts, the T&C box and the confirm buttons
    public int Locked()
    {
        return Regex.Matches(Page, "txtAmount\" disabled|chkTC\" disabled|hidden\" style=\"display:block").Count;
    }
}

//The jobs of frmSIPTransaction.aspx in the started site
public class SIPTransactionTests
{
    private const String strScheme = "frmSIPTransaction.aspx?SchemeCode=EQG01&AMCCode=AMC01&EC=1";
    private const String strOrder = "frmSIPTransaction.aspx?TransactionNo=1&TransactionMode=";

    private static Site Submit(String strUserId, String strAmount)
    {
        Site objSite = new Site(strUserId, strScheme);
        // Fills the inputs whose names end in 02 and clicks Submit.
        objSite.Post("btnSubmit", "", "02$txtAmount", strAmount, "02$txtNoOfInstallment", "10", "02$txtStartingDate", "2027-03-05");
        return objSite;
    }

    [Fact]
    public void ClientOpensScheme()
    {
        Site objSite = new Site("C1001", strScheme);
        // (?s) lets .* cross lines. The pattern requires F100 to be the last folio option.
        Assert.Matches("(?s)Place Order SIP.*Equity Growth Fund.*Asha Rao.*\"F100\">F100</option>\\s*</select>.*<td>Quarterly</td><td>1500</td><td>4</td>", objSite.Page);
        Assert.Equal("MW", objSite.Value("BackMenuId"));
    }

    [Fact]
    public void HoldingLinkOpensSchemeAndBackReturns()
    {
        String strLink = strScheme + "&ClientId=C1002&GroupId=G1&FolioNo=F301";
        Assert.Contains(strLink.Replace("&", "&amp;"), new Site("C1002", "frmUnitHoldings.aspx").Page);
        Site objSite = new Site("ADMIN", strLink);
        // The link pre-fills and disables the client box, and lists F301 first with other folios
        // after it, matching GetUserAMCDetails' ORDER BY.
        Assert.Matches("(?s)C1002\" name=\"ctl00\\$txtClientId\" disabled.*Vikram Shah.*\"F301\">F301</option>\\s*<option", objSite.Page);
        Assert.Equal("UH", objSite.Value("BackMenuId"));
        Assert.Contains("<h2>Unit Holdings", objSite.Post("btnBack", ""));
    }

    [Fact]
    public void AdminPicksClient()
    {
        Site objSite = Submit("ADMIN", "1000");
        Assert.Contains("Choose a client.", objSite.Page);
        Assert.Contains("AutoFocus('ctl00_txtClientId')", objSite.Send(strScheme, null));
        Assert.Contains("Vikram Shah", objSite.Post("btnGo", "", "txtClientId", "C1002"));
    }

    [Fact]
    public void OdinClientCancelsThenPlacesSIP()
    {
        Site objSite = Submit("C1002", "1200");
        objSite.Post("btnCancel", "");
        Assert.Equal(0, objSite.Locked());
        objSite.Post("btnSubmit", "");
        Assert.Equal(4, objSite.Locked());
        Assert.Equal("25000", objSite.Value("RMSFunds"));
        Assert.Contains("SIP order placed.", objSite.Post("btnConfirm", ""));
        String strQuery = "MF.db \"SELECT UserId, Amount, Frequency, EnrolmentPeriod, RemainingDues, StartingDate FROM SIPOrders ORDER BY rowid DESC LIMIT 1\"";
        // Reads the newest SIPOrders row straight from the database file to check what was stored.
        Assert.Equal("C1002|1200.0|Monthly|10|9|2027-03-05\n", Process.Start(new ProcessStartInfo("sqlite3", Site.AppData + strQuery) { RedirectStandardOutput = true, UseShellExecute = false }).StandardOutput.ReadToEnd());
    }

    [Fact]
    public void OrderRulesRefuseBelowMinimumsAndStaleOrder()
    {
        Site objSite = new Site("C1001", strScheme), objOther = new Site("C1001", strOrder + "2");
        objSite.Post("btnSubmit", "", "02$txtAmount", "499", "02$txtNoOfInstallment", "5");
        // All three rule messages appear in code order, as the validation query's ORDER BY MsgCode
        // gives them.
        Assert.Contains("<li>Amount below minimum.<br/><li>Installments below minimum.<br/><li>Enter a start date.<", objSite.Page);
        Assert.Equal(0, objSite.Locked());

        objSite.Send(strOrder + "2", null);
        objSite.Post("btnSubmit", "");
        objOther.Post("btnSubmit", "");
        objOther.Post("btnConfirm", "");
        // objOther confirmed first and changed LastUpdateTime, so this confirm carries the older
        // stamp, changes() is 0, and MF44's text is shown.
        Assert.Contains("Order changed since opened.", objSite.Post("btnConfirm", ""));
        Assert.Equal(0, objSite.Locked());
    }

    [Fact]
    public void ClientModifiesOrderAndReopensIt()
    {
        Site objSite = new Site("C1001", strOrder + "2");
        // Alternates between two amounts, so the save is a real change on every run against the
        // shared data.
        String strAmount = objSite.Value("02$txtAmount") == "2500.00" ? "3000.00" : "2500.00";
        objSite.Post("btnSubmit", "", "02$txtAmount", strAmount);
        Assert.Contains("SIP order modified.", objSite.Post("btnConfirm", ""));
        objSite.Send(strOrder + "3", null);
        Assert.Equal(strAmount, objSite.Value("02$txtAmount"));
        Assert.Equal("SB", objSite.Value("BackMenuId"));
    }

    [Fact]
    public void ErrorPathsShowMessagesAndLogExceptions()
    {
        Assert.Contains("Parameters missing.", new Site("C1001", "frmSIPTransaction.aspx").Page);
        Assert.Contains("Scheme not found.", new Site("C1001", strOrder.Replace("=1", "=0") + "2").Page);
        // Deleting the log first means the read below sees only this test's entries; the next
        // write recreates the file.
        File.Delete(Site.AppData + "ErrorLog.txt");
        Site objSite = new Site("C1001", strOrder + "2");
        objSite.Post("btnSubmit", "");
        // A non-numeric hidAmount makes the confirm handler throw a FormatException, which must be
        // logged and answered with a message.
        Assert.Contains("Order not placed.", objSite.Post("btnConfirm", "", "hidAmount", "x"));
        Assert.Contains("btnConfirm_Click: System.FormatException", File.ReadAllText(Site.AppData + "ErrorLog.txt"));
    }
}
