/*
 * Resolves the signed-in user once per request and exposes their admin flag and connection strings
 * to pages. SessionManager caches a LoggedinUser in HttpContext.Items and fills its public fields
 * from the Users row for the authenticated name. MsgManager turns a message code into its text
 * from the Messages table.
 */
using System;
using System.Configuration;
using System.Web;
using LORVETRO.MutualFundBL;

namespace LORVETRO.GenericBL;

public class UserInfo
{
    public String MFConString = ConfigurationManager.ConnectionStrings["MF"].ConnectionString;
    public String OMConString = ConfigurationManager.ConnectionStrings["OM"].ConnectionString;
}

public class LoggedinUser
{
    public String UserId, GroupId, XPlazaGroupId;
    public bool IsAdmin;
    public UserInfo UserInfo { get; } = new UserInfo();
}

public static class SessionManager
{
    //The signed-in user's record, read once a request
    public static LoggedinUser GetLoggedinUser
    {
        get
        {
            // Items lives for one request, so the Users query runs at most once per request. A
            // name with no Users row leaves the fields at their defaults, so IsAdmin is false.
            LoggedinUser objUser = HttpContext.Current.Items["LoggedinUser"] as LoggedinUser;
            if (objUser == null)
            {
                HttpContext.Current.Items["LoggedinUser"] = objUser = new LoggedinUser();
                MFManager.Fill(objUser, MFManager.GetDataSet(objUser.UserInfo.MFConString, "SELECT * FROM Users WHERE UserId = @p0", HttpContext.Current.User.Identity.Name).Tables[0]);
            }
            return objUser;
        }
    }
}

public static class GenericConfigManager
{
    public static bool IsAdminUser
    {
        get { return SessionManager.GetLoggedinUser.IsAdmin; }
    }
}

public static class MsgManager
{
    public static String GetMsgCodeValue(String strMsgCode)
    {
        return (String)MFManager.ExecuteScalar(new UserInfo().MFConString, "SELECT MsgText FROM Messages WHERE MsgCode = @p0", strMsgCode);
    }
}
