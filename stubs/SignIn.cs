// Stand-in for the site's sign-in service: signs in whoever the query string names
using FT;
using System.Collections.Specialized;
using System.Configuration;
using System.Web;
using System.Web.SessionState;

public class SignIn : IHttpHandler, IRequiresSessionState
{
    public bool IsReusable
    {
        get { return true; }
    }

    public void ProcessRequest(HttpContext context)
    {
        NameValueCollection nvcQuery = context.Request.QueryString;
        context.Session["LoggedinUser"] = new LoggedinUser
        {
            UserId = nvcQuery["UserId"],
            GroupId = nvcQuery["GroupId"],
            IsAdmin = nvcQuery["Admin"] == "1",
            UserInfo = new UserInfo { MFConString = ConfigurationManager.ConnectionStrings["MFConString"].ConnectionString }
        };
        context.Response.Redirect(nvcQuery["ReturnUrl"]);
    }
}
