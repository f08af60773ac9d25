/*
 * Response wrapper returned by the business layer, plus two lookups: the admin flag comes from the
 * signed-in user and message texts come from appSettings.
 */
using System.Collections.Generic;
using System.Configuration;
using System.Data;

namespace FT.GenericBL
{
    public class GenericResponse
    {
        public bool ResponseStatus { get; set; }
        public DataSet ResponseDataset { get; set; } = new DataSet();
        public List<string> Messages { get; set; } = new List<string>();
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
        public static string GetMsgCodeValue(string strMsgCode)
        {
            // Gives null for a code that appSettings does not contain.
            return ConfigurationManager.AppSettings[strMsgCode];
        }
    }
}
