/*
 * Reads the JSON body, passes it to the Transform method of the type named by the request path,
 * and writes the returned object back as JSON.
 */
using Newtonsoft.Json;
using System;
using System.IO;
using System.Reflection;
using System.Web;

namespace SOLRANEX.BankServices
{
    // What the ASP.NET host calls: POST /api/{Operation} runs that SOLRANEX.BankManagement operation on the JSON body.
    public class BankApiHandler : IHttpHandler
    {
        public bool IsReusable { get { return true; } }

        public void ProcessRequest(HttpContext context)
        {
            // Only this handler's own assembly is searched, e.g. /api/Deposit looks up
            // SOLRANEX.BankManagement.Deposit.
            Type operation = GetType().Assembly.GetType("SOLRANEX.BankManagement." + Path.GetFileName(context.Request.Path));
            MethodInfo transform = operation == null ? null : operation.GetMethod("Transform");
            // An unknown type, or one with no public Transform method, yields 404 with an empty
            // body.
            if (transform == null)
            {
                context.Response.StatusCode = 404;
                return;
            }
            Type requestType = transform.GetParameters()[0].ParameterType;
            // An empty body deserializes to null, so a default-constructed request is passed
            // instead.
            object request = JsonConvert.DeserializeObject(new StreamReader(context.Request.InputStream).ReadToEnd(), requestType) ?? Activator.CreateInstance(requestType);
            // A new operation instance, built with its parameterless constructor, serves each
            // request.
            object response = transform.Invoke(Activator.CreateInstance(operation), new[] { request });
            context.Response.ContentType = "application/json";
            context.Response.Write(JsonConvert.SerializeObject(response));
        }
    }
}
