/*
 * Registers a logbook id with the remote service by POSTing it as JSON with the login cookie. The
 * reply's status becomes an exception unless it is "ok".
 */
using System;
using Newtonsoft.Json.Linq;
namespace DravoVanSoftware.SportTracks.OnlineSyncPlugin.Service
{
    class LogbookService : RemoteService
    {
        public class RegisterLogbookParams
        {
            public string logbook_id;

            public RegisterLogbookParams(string logbookId)
            {
                logbook_id = logbookId;
            }
        }

        public static void RegisterLogbook(LoginCookie cookie, string logbookId)
        {
            string url = baseUrl + "logbook";
            var req = CreateJSONRequest(url, "POST", cookie, new RegisterLogbookParams(logbookId));
            string res = ReadToEnd(req);
            JObject results = JObject.Parse(res);
            string status = results["status"].ToString();
            // Any status other than "error" or "exists" returns quietly, just like "ok".
            switch (status)
            {
                case "ok":
                    break;
                case "error":
                    throw new Exception(results["message"].ToString());
                case "exists":
                    // An "exists" reply carries the time the logbook was linked, which appears in
                    // the error as a short date.
                    DateTime linkTime = (DateTime)results["link_time"];
                    throw new Exception(string.Format(ResourceLookup.UI_Text_AlreadyLinked, linkTime.ToShortDateString()));
            }
        }
    }
}
