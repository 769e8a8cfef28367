// Small replacement for the feedback form server: listens on 127.0.0.1:PORT, prints each posted
// form's fields and answers 200.
using System;
using System.IO;
using System.Net;

class Program
{
    static void Main(string[] args)
    {
        string port = args.Length > 0 ? args[0] : "8085";
        var listener = new HttpListener();
        listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
        listener.Start();
        Console.WriteLine("form server on 127.0.0.1:" + port);
        while (true)
        {
            var context = listener.GetContext();
            string body;
            using (var reader = new StreamReader(context.Request.InputStream)) body = reader.ReadToEnd();
            Console.WriteLine(context.Request.HttpMethod + " " + context.Request.Url.AbsolutePath);
            foreach (var pair in body.Split('&', StringSplitOptions.RemoveEmptyEntries))
            {
                var kv = pair.Split('=', 2);
                Console.WriteLine(WebUtility.UrlDecode(kv[0]) + " = " + (kv.Length > 1 ? WebUtility.UrlDecode(kv[1]) : ""));
            }
            Console.Out.Flush();
            context.Response.StatusCode = 200;
            context.Response.Close();
        }
    }
}
