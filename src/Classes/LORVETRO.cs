/*
 * Gives pages a common base type and direct access to the current request's query string.
 */
using System.Collections.Specialized;
using System.Web;

namespace LORVETRO;

public class BasePage : System.Web.UI.Page
{
}

public static class RequestManager
{
    public static NameValueCollection GetNameValueCollection()
    {
        return HttpContext.Current.Request.QueryString;
    }
}
