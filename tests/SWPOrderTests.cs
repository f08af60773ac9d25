/*
 * End-to-end tests against the site on a local address. Each test signs in through SignIn.axd,
 * which redirects to the SWP page; it then posts forms back the way a browser would and checks the
 * returned HTML with regular expressions. One test also reads the orders table directly. Post
 * always works on the last page received, so the calls must follow the page flow.
 */
using System.Net;
using System.Text.RegularExpressions;
using Npgsql;
using Xunit;

public class SWPOrderTests
{
    readonly HttpClient client = new HttpClient { BaseAddress = new Uri("http://127.0.0.1:8080/MF/") };
    string html = "";

    /// <summary>
    /// User "C1" signs in as a client with group G1. A first letter A makes an admin, so "A1" is an
    /// admin in group G1.
    /// </summary>
    async Task Open(string user, string query = "SchemeCode=S1&AMCCode=A1&EC=1") => html = await client.GetStringAsync("/SignIn.axd?UserId="
        + user + "&GroupId=G" + user[1] + "&Admin=" + (user[0] == 'A' ? 1 : 0) + "&ReturnUrl=" + Uri.EscapeDataString("/MF/frmSWPTransaction.aspx?" + query));

    // Posts the form as a browser would, setting the fields named by their ending
    async Task Post(params string[] fields)
    {
        var form = new Dictionary<string, string>();
        // Sends hidden and text inputs and checked radios, skipping disabled ones as a browser
        // does.
        foreach (Match input in Regex.Matches(html, "<input [^>]*>"))
            if (Regex.IsMatch(input.Value, "type=\"(hidden|text)\"|checked") && !input.Value.Contains("disabled"))
                form[Attr(input.Value, "name")] = WebUtility.HtmlDecode(Attr(input.Value, "value"));
        for (int i = 0; i < fields.Length; i += 2)
            form[Regex.Match(html, "name=\"([^\"]*" + Regex.Escape(fields[i]) + ")\"").Groups[1].Value] = fields[i + 1];
        // Posts to the form's action attribute, after HTML-decoding it.
        html = await (await client.PostAsync(WebUtility.HtmlDecode(Attr(html, "action")), new FormUrlEncodedContent(form))).Content.ReadAsStringAsync();
    }

    static string Attr(string tag, string name) => Regex.Match(tag, " " + name + "=\"([^\"]*)\"").Groups[1].Value;

    /// <summary>
    /// Joins the textbox values of one grid row, found by a name that contains the row id followed
    /// by $txt; ctl02 is the first data row and ctl03 the second. It only matches tags whose value
    /// attribute comes before the name.
    /// </summary>
    string Row(string row) => string.Join(" ", Regex.Matches(html, "value=\"([^\"]*)\" name=\"[^\"]*" + row + "\\$txt").Select(m => m.Groups[1].Value));

    /// <summary>
    /// Picks grid row 0, fills it in, chooses option F and clicks Submit; an empty date leaves the
    /// start date box blank.
    /// </summary>
    Task Submit(string amount, string installments, string date = "2027-03-01") => Post("rbSelectedRow", "0", "txtAmount", amount,
        "txtNoOfInstallment", installments, "txtStartingDate", date, "rblSWPOptions", "F", "btnSubmit", "");

    [Fact]
    public async Task NoParameters_ShowsMF38()
    {
        await Open("C1", "");
        Assert.Contains("Please select a scheme.", html);
    }

    [Fact]
    public async Task Client_SeesSchemeFoliosAndSWPRows()
    {
        await Open("C1");
        Assert.Matches("Alpha Equity Fund(.|\n)*45.67 on 2026-12-11(.|\n)*F11 - 250.5 units(.|\n)*F12 - 80 units(.|\n)*<td>Quarterly</td><td>3000</td><td>4</td>", html);
    }

    [Fact]
    public async Task Admin_OpensForClient_OrPicksOneOnTheMaster()
    {
        await Open("A1", "SchemeCode=S1&AMCCode=A1&EC=2&ClientId=C2&GroupId=G2");
        Assert.Matches("txtClientId\" [^>]*disabled(.|\n)*>F21 - 120 units<(.|\n)*<td>Monthly</td><td>1000</td>", html);
        await Open("A1");
        Assert.DoesNotContain("units", html);
        await Post("txtClientId", "C2", "ddlGroupId", "G2", "ddlExchange", "2", "btnGetClient", "");
        Assert.Matches(">F21 - 120 units<(.|\n)*<td>Monthly</td><td>1000</td>", html);
    }

    [Fact]
    public async Task OrderBook_FillsTheOrdersRow_UnknownOrderShowsMF19()
    {
        await Open("C1", "TransactionMode=2&TransactionNo=1");
        Assert.Matches("value=\"1\" checked(.|\n)*value=\"A\" checked", html);
        // The second row holds order 1's values; in mode 6 the start date box stays empty.
        Assert.Equal("2500.00 8 2027-01-05", Row("ctl03"));
        await Open("C1", "TransactionMode=6&TransactionNo=1");
        Assert.Equal("2500.00 8", Row("ctl03"));
        await Open("C1", "TransactionMode=2&TransactionNo=99");
        Assert.Contains("No such order.", html);
    }

    [Fact]
    public async Task Submit_ListsBrokenRules_FieldsStayOpen()
    {
        await Open("C1");
        await Submit("500", "2", "");
        Assert.Contains("Minimum amount: 1000<br/><li>Minimum installments: 6<br/><li>Please enter a start date.", html);
        Assert.DoesNotContain("disabled", html);
        await Open("C1");
        await Post("btnSubmit", "");
        Assert.Contains("frequency.<br/><li>Please enter a start date.<br/><li>Please select an option.", html);
        await Open("A1");
        await Submit("1500", "6");
        Assert.Contains("Please select a client.", html);
    }

    [Fact]
    public async Task SubmitCancelSubmitConfirm_StoresNewOrder()
    {
        await Open("C1");
        await Submit("1234.5", "9");
        // A valid submit disables the fields and shows the confirm panel; Cancel reopens them with
        // the typed values kept.
        Assert.Matches("txtAmount\" [^>]*disabled(.|\n)*divConfirm\" style=\"display:block", html);
        await Post("btnCancel", "");
        Assert.DoesNotContain("disabled", html);
        Assert.Equal("1234.5 9 2027-03-01", Row("ctl02"));
        await Post("btnSubmit", "");
        await Post("btnConfirm", "");
        Assert.Contains("color:Green;\">SWP order placed.", html);
        using var db = new NpgsqlConnection("Host=127.0.0.1;Database=mf;Username=mf;Password=mf");
        db.Open();
        // Nine installments are stored with eight remaining dues.
        Assert.Equal("C1 F11 Monthly 9 8 2027-03-01 F", new NpgsqlCommand("select concat_ws(' ', client_id, folio_no, frequency, installments,"
            + " remaining_dues, start_date, swp_option) from orders where amount = 1234.5", db).ExecuteScalar());
    }

    [Fact]
    public async Task Modify_UpdatesUnchangedOrder_RefusesStaleOne()
    {
        await Open("C2", "TransactionMode=2&TransactionNo=2");
        string stale = html;
        await Submit("1750", "12");
        await Post("btnConfirm", "");
        Assert.Contains("SWP order modified.", html);
        await Open("C2", "TransactionMode=2&TransactionNo=2");
        Assert.Equal("1750.00 12 2027-03-01", Row("ctl02"));
        // Posting from the copy saved before the first change sends the old last-update time, so
        // the conditional update matches no row and the submit panel is shown again.
        html = stale;
        await Submit("1800", "12");
        await Post("btnConfirm", "");
        Assert.Matches("changed by someone else(.|\n)*divSubmit\" style=\"display:block", html);
    }

    [Fact]
    public async Task Back_ShowsUnitHoldings()
    {
        await Open("C1");
        await Post("btnBack", "");
        Assert.Contains("<h2>Unit Holdings</h2>", html);
    }
}
