/*
 * Prints the host and port of the system proxy that would serve a fixed HTTPS address, or "null"
 * when the request would go direct.
 */
using System;
using System.Net;

namespace ConsoleApp2
{
    class Program
    {
        static void Main(string[] args)
        {
            string webseite = "https://vendor.example";
            Uri uri = new Uri(webseite);
            IWebProxy proxy = WebRequest.GetSystemWebProxy();
            if (proxy == null)
            {
                Console.WriteLine("null");
                return;
            }
            Uri proxy_uri = proxy.GetProxy(new Uri(webseite));
            string proxy_host = proxy_uri.Host;
            string proxy_port = proxy_uri.Port.ToString();
            // GetProxy returns the destination itself when no proxy applies, so a host equal to
            // the target's means a direct connection.
            Console.WriteLine(uri.Host != proxy_host ? proxy_host + ":" + proxy_port : "null");
        }
    }
}
