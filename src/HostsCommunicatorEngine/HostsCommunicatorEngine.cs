/*
 * Posts a request object as JSON to the PWMS endpoint for the chosen action and turns the JSON
 * reply into the caller's response type, or returns null when the web call fails. MWServer startup
 * only reloads the shared cache. Both classes are used through their static Instance objects.
 */
using Common.Constants;
using Common.Constants.Resources;
using Framework.Manager;
using Newtonsoft.Json;
using System.Net;

namespace SOLRANEX.HostsCommunicatorEngine
{
    public enum PWMSCommunicatorActions { SaveTahweelScheme, DeleteTahweelScheme }

    public class PWMSCommunicator
    {
        public static readonly PWMSCommunicator Instance = new PWMSCommunicator();

        public TRes SendRequest<TRes>(object request, PWMSCommunicatorActions action, CUBELang lang) where TRes : class
        {
            using (var client = new WebClient())
            {
                client.Headers[HttpRequestHeader.ContentType] = "application/json";
                try
                {
                    // UploadString sends a POST, and appending the enum adds its name, so
                    // SaveTahweelScheme posts to the configured URL followed by
                    // "SaveTahweelScheme".
                    string response = client.UploadString(SOLRANEX_App_GlobalResources.PwmsUrl + action, JsonConvert.SerializeObject(request));
                    return JsonConvert.DeserializeObject<TRes>(response);
                }
                catch (WebException)
                {
                    // Only transport and HTTP-status failures reach here; a reply that isn't valid
                    // JSON still throws from DeserializeObject.
                    return null;
                }
            }
        }
    }

    public class MWServer
    {
        public static readonly MWServer Instance = new MWServer();

        public void InitMWServer(string path)
        {
            CacheManager.Instance.Reload();
        }
    }
}
