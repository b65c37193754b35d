// Stand-in for the cloud services that the product calls and that can't be had here (the WCT3 cloud and its sign-in,
// the mobile-shop cloud, the cloud-printer APIs, the WeChat message server, the order-cache relay, the pay services,
// the store web site's BranchAPI): one HTTP server on a loopback port (first argument, default 8700). Each area is one
// class implementing IArea, in a file of its own, that registers its routes; state is kept in memory.
using System.Net;
using System.Text;

namespace CloudStandIn;

/// <summary>One area of the cloud: registers its routes at start.</summary>
public interface IArea
{
    void Register(Router router);
}

/// <summary>A request as a handler sees it: method, path, query and body.</summary>
public record Call(string Method, string Path, System.Collections.Specialized.NameValueCollection Query, string Body, WebHeaderCollection Headers);

/// <summary>What a handler answers: a status and a body (JSON unless ContentType says otherwise).</summary>
public record Answer(int Status, string Body, string ContentType = "application/json; charset=utf-8");

/// <summary>Routes by HTTP method and path prefix (case-insensitive); the longest prefix wins.</summary>
public class Router
{
    private readonly List<(string Method, string Prefix, Func<Call, Answer> Handler)> routes = new();

    public void Map(string method, string pathPrefix, Func<Call, Answer> handler) => routes.Add((method, pathPrefix, handler));

    public Answer Dispatch(Call call)
    {
        var route = routes
            .Where(r => (r.Method == "*" || r.Method.Equals(call.Method, StringComparison.OrdinalIgnoreCase))
                        && call.Path.StartsWith(r.Prefix, StringComparison.OrdinalIgnoreCase))
            .OrderByDescending(r => r.Prefix.Length)
            .FirstOrDefault();
        return route.Handler == null ? new Answer(404, "{\"error\":\"no such route\"}") : route.Handler(call);
    }
}

public static class Program
{
    public static void Main(string[] args)
    {
        int port = args.Length > 0 ? int.Parse(args[0]) : 8700;
        var router = new Router();
        foreach (var type in typeof(Program).Assembly.GetTypes().Where(t => typeof(IArea).IsAssignableFrom(t) && !t.IsInterface))
            ((IArea)Activator.CreateInstance(type)).Register(router);

        var listener = new HttpListener();
        listener.Prefixes.Add($"http://127.0.0.1:{port}/");
        listener.Prefixes.Add($"http://localhost:{port}/");
        listener.Start();
        Console.WriteLine($"CloudStandIn listening on http://127.0.0.1:{port}/");
        while (true)
        {
            var context = listener.GetContext();
            ThreadPool.QueueUserWorkItem(_ => Serve(router, context));
        }
    }

    private static void Serve(Router router, HttpListenerContext context)
    {
        Answer answer;
        try
        {
            string body;
            using (var reader = new StreamReader(context.Request.InputStream, Encoding.UTF8))
                body = reader.ReadToEnd();
            answer = router.Dispatch(new Call(context.Request.HttpMethod, context.Request.Url.AbsolutePath,
                context.Request.QueryString, body, (WebHeaderCollection)context.Request.Headers));
        }
        catch (Exception ex)
        {
            answer = new Answer(500, System.Text.Json.JsonSerializer.Serialize(new { error = ex.Message }));
        }
        var bytes = Encoding.UTF8.GetBytes(answer.Body ?? "");
        try
        {
            context.Response.StatusCode = answer.Status;
            context.Response.ContentType = answer.ContentType;
            context.Response.ContentLength64 = bytes.Length;
            context.Response.OutputStream.Write(bytes);
            context.Response.Close();
        }
        catch (Exception ex) when (ex is HttpListenerException || ex is ObjectDisposedException || ex is InvalidOperationException)
        {
            // The listener has answered this request itself already (e.g. 411 to a POST without a length).
        }
    }
}
