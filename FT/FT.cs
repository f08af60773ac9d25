/*
 * Shared web helpers: the signed-in user is read back from the ASP.NET session slot
 * "LoggedinUser", query parameters come from the current request, and errors are appended to a
 * text log under App_Data.
 */
using System;
using System.Collections.Specialized;
using System.IO;
using System.Web;

namespace FT
{
    public class UserInfo
    {
        public string MFConString { get; set; }
    }

    public class LoggedinUser
    {
        public string UserId { get; set; }
        public string GroupId { get; set; }
        public string XPlazaGroupId { get; set; }
        public bool IsAdmin { get; set; }
        public UserInfo UserInfo { get; set; }
    }

    public static class SessionManager
    {
        public static LoggedinUser GetLoggedinUser
        {
            // Gives null when nothing is stored under the key; the cast throws if an object of
            // another type is stored there.
            get { return (LoggedinUser)HttpContext.Current.Session["LoggedinUser"]; }
        }
    }

    public static class RequestManager
    {
        // The request's parameters, or null when it carries none
        public static NameValueCollection GetNameValueCollection()
        {
            NameValueCollection nvcCollection = HttpContext.Current.Request.QueryString;
            return nvcCollection.Count > 0 ? nvcCollection : null;
        }
    }

    public static class ErrorLog
    {
        public static void WriteLog(string strPage, string strMethod, string strText)
        {
            // Each call appends one line: local time, page, method, then the text; the file is
            // created on the first write.
            File.AppendAllText(HttpContext.Current.Server.MapPath("~/App_Data/ErrorLog.txt"),
                DateTime.Now + " " + strPage + " " + strMethod + ": " + strText + Environment.NewLine);
        }
    }
}
