//Stand-in for the sign-in service: signs in, through Forms authentication, a user id that the Users table holds
using System;
using System.Web;
using System.Web.Security;
using LORVETRO.GenericBL;
using LORVETRO.MutualFundBL;

namespace LORVETRO.Stubs;

public class SignIn : IHttpHandler
{
    public bool IsReusable { get { return true; } }

    public void ProcessRequest(HttpContext context)
    {
        String strUserId = context.Request.Form["UserId"];
        if (MFManager.ExecuteScalar(new UserInfo().MFConString, "SELECT UserId FROM Users WHERE UserId = @p0", strUserId) != null)
        {
            FormsAuthentication.SetAuthCookie(strUserId, false);
            context.Response.Redirect(context.Request.QueryString["ReturnUrl"] ?? FormsAuthentication.DefaultUrl);
        }
        context.Response.Write((strUserId == null ? "" : "Unknown user id") + "<form method=\"post\">User Id <input name=\"UserId\"><input type=\"submit\"></form>");
    }
}
