// Stand-in for the two outside services the buy pages call, on 127.0.0.1:
//   GET /CFM/{UF}/{CRM}   the doctor-registration service (Basic authorization): the doctor from
//                         data/doctors.json, or 404 for one that is not registered;
//   GET /product/{code}   the product-offer service (JWT authorization): the offers from
//                         data/offers.json, or 404 for an unknown product code.
// Usage: dotnet run --project stubs/Servers -- [port] [data folder]
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Threading.Tasks;

namespace Servers
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            var port = args.Length > 0 ? int.Parse(args[0]) : 5080;
            var data = args.Length > 1 ? args[1] : Path.Combine(AppContext.BaseDirectory, "data");
            var listener = Start(port, data);
            Console.WriteLine($"listening on http://127.0.0.1:{port}/ (data: {data})");
            while (listener.IsListening)
                Task.Delay(1000).Wait();
        }

        /// <summary>Starts answering on 127.0.0.1:port from the data folder.</summary>
        public static HttpListener Start(int port, string dataFolder)
        {
            var listener = new HttpListener();
            listener.Prefixes.Add($"http://127.0.0.1:{port}/");
            listener.Start();
            Task.Run(async () =>
            {
                while (listener.IsListening)
                {
                    HttpListenerContext context;
                    try { context = await listener.GetContextAsync(); }
                    catch (Exception) { return; }
                    Answer(context, dataFolder);
                }
            });
            return listener;
        }

        static void Answer(HttpListenerContext context, string dataFolder)
        {
            var parts = context.Request.Url.AbsolutePath.Trim('/').Split('/');
            var authorization = context.Request.Headers["Authorization"] ?? "";
            var (status, body) = parts switch
            {
                ["CFM", var uf, var crm] => authorization.StartsWith("Basic ") ? Doctor(dataFolder, uf, crm) : (401, null),
                ["product", var code] => authorization.StartsWith("JWT ") ? Offers(dataFolder, code) : (401, null),
                _ => (404, null)
            };

            context.Response.StatusCode = status;
            var bytes = Encoding.UTF8.GetBytes(body?.ToJsonString() ?? "{}");
            context.Response.ContentType = "application/json";
            context.Response.OutputStream.Write(bytes);
            context.Response.Close();
        }

        static (int, JsonNode) Doctor(string dataFolder, string uf, string crm)
        {
            var doctors = JsonNode.Parse(File.ReadAllText(Path.Combine(dataFolder, "doctors.json"))).AsArray();
            var doctor = doctors.FirstOrDefault(d => (string)d["UF"] == uf && (string)d["CRMMedico"] == crm);
            return doctor == null ? (404, new JsonObject { ["Retorno"] = 0 }) : (200, doctor.DeepClone());
        }

        static (int, JsonNode) Offers(string dataFolder, string code)
        {
            var products = JsonNode.Parse(File.ReadAllText(Path.Combine(dataFolder, "offers.json"))).AsObject();
            if (!products.TryGetPropertyValue(code, out var offers))
                return (404, new JsonObject { ["Status"] = 404 });
            return (200, new JsonObject { ["Status"] = 200, ["Data"] = new JsonObject { ["Offers"] = offers.DeepClone() } });
        }
    }
}
