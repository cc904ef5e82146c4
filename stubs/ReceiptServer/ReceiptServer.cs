// Stand-in for the game's receipt server, which can't be had here: a small HTTP server on loopback.
//   GET  /v2/receipt/percent/android/payload      answers a new random payload and remembers it;
//   POST /v2/receipt/percent/android/v/unityIAP   with the form field RECEIPT answers "true" when the receipt
//                                                 holds a payload that it issued and has not accepted before, else "false".
// Start: dotnet run --project stubs/ReceiptServer [-- ADDRESS], ADDRESS http://127.0.0.1:5080/ unless given.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;
using System.Web;

public class ReceiptServer : IDisposable
{
    readonly HttpListener listener = new HttpListener();
    readonly HashSet<string> issued = new HashSet<string>();

    public static void Main(string[] args)
    {
        string address = args.Length > 0 ? args[0] : "http://127.0.0.1:5080/";
        using (new ReceiptServer(address))
        {
            Console.WriteLine("[receipt server] listening on " + address);
            Thread.Sleep(Timeout.Infinite);
        }
    }

    public ReceiptServer(string address)
    {
        listener.Prefixes.Add(address);
        listener.Start();
        Task.Run(Serve);
    }

    async Task Serve()
    {
        while (listener.IsListening)
        {
            HttpListenerContext context;
            try
            {
                context = await listener.GetContextAsync();
            }
            catch (Exception)
            {
                return; // stopped
            }
            string answer = Answer(context.Request);
            byte[] body = Encoding.UTF8.GetBytes(answer ?? "not found");
            context.Response.StatusCode = answer == null ? 404 : 200;
            context.Response.OutputStream.Write(body);
            context.Response.Close();
        }
    }

    string Answer(HttpListenerRequest request)
    {
        string path = request.HttpMethod + " " + request.Url.AbsolutePath;
        if (path == "GET /v2/receipt/percent/android/payload")
        {
            string payload = Guid.NewGuid().ToString("N");
            lock (issued) issued.Add(payload);
            Console.WriteLine("[receipt server] payload " + payload + " issued");
            return payload;
        }
        if (path == "POST /v2/receipt/percent/android/v/unityIAP")
        {
            string receipt = HttpUtility.ParseQueryString(new StreamReader(request.InputStream).ReadToEnd())["RECEIPT"];
            string payload = PayloadOf(receipt);
            bool valid;
            lock (issued) valid = payload != null && issued.Remove(payload);
            Console.WriteLine("[receipt server] receipt " + receipt + ": " + (valid ? "true" : "false"));
            return valid ? "true" : "false";
        }
        return null;
    }

    static string PayloadOf(string receipt)
    {
        try
        {
            return JsonDocument.Parse(receipt).RootElement.GetProperty("payload").GetString();
        }
        catch (Exception)
        {
            return null; // no receipt, not JSON, or no payload in it
        }
    }

    public void Dispose()
    {
        listener.Close();
    }
}
