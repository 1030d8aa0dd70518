// Stand-in for PWMS, the wallet system behind Meeza Digital / Tahweel schemes: an outside server that can't be had here.
// Usage: mono PwmsStandIn.exe PORT SECRET. Serves POST http://127.0.0.1:PORT/pwms/SaveTahweelScheme and .../DeleteTahweelScheme,
// checks each request's SecureHash (HMAC-SHA256 with SECRET over its parameters in key order) and keeps each bank's scheme while it runs.
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;

public static class PwmsStandIn
{
    public static void Main(string[] args)
    {
        var schemes = new Dictionary<string, JObject>();
        var listener = new HttpListener();
        listener.Prefixes.Add("http://127.0.0.1:" + args[0] + "/pwms/");
        listener.Start();
        Console.WriteLine("PWMS stand-in listening on 127.0.0.1:" + args[0]);
        while (true)
        {
            HttpListenerContext context = listener.GetContext();
            JObject request = JObject.Parse(new StreamReader(context.Request.InputStream).ReadToEnd());
            string action = context.Request.Url.Segments.Last();
            string bankId = (string)request["CubeBankId"];
            var signed = new SortedDictionary<string, string>(StringComparer.Ordinal) { { "CubeBankId", bankId }, { "ChannelId", (string)request["ChannelId"] } };
            if (action == "SaveTahweelScheme")
                signed.Add("SchemeClientId", (string)request["SchemeClientId"]);
            string message = null;
            if (Hash(string.Join("&", signed.Select(x => x.Key + "=" + x.Value)), args[1]) != (string)request["SecureHash"])
                message = "Invalid secure hash";
            else if (action == "SaveTahweelScheme")
                schemes[bankId] = request;
            else if (action != "DeleteTahweelScheme")
                message = "Unknown action " + action;
            else if (!schemes.Remove(bankId))
                message = "No scheme for bank " + bankId;
            byte[] body = Encoding.UTF8.GetBytes(new JObject { { "Success", message == null }, { "Message", message } }.ToString());
            context.Response.ContentType = "application/json";
            context.Response.OutputStream.Write(body, 0, body.Length);
            context.Response.Close();
        }
    }

    private static string Hash(string message, string key)
    {
        using (var hmac = new HMACSHA256(Encoding.UTF8.GetBytes(key)))
            return BitConverter.ToString(hmac.ComputeHash(Encoding.UTF8.GetBytes(message))).Replace("-", "");
    }
}
