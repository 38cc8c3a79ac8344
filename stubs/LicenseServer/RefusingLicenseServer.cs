// Stand-in for the licence server that 001's LicenseFileDownloader asks for a licence file
// (appSettings LicenseServer). It listens on 127.0.0.1 only and always refuses: every request gets
// the "error:" text the downloader reads as the server's refusal. It issues no licence.
using System;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace LicenseServer
{
    public sealed class RefusingLicenseServer : IDisposable
    {
        /// <summary>
        /// The downloader takes a body of 21 to 4999 bytes that starts with "error:" as the server's
        /// error text, and shows what follows it.
        /// </summary>
        public const string RefusalAnswer = "error: The license server refuses this request; no license is issued.";

        private readonly HttpListener m_listener = new HttpListener();
        private Thread m_thread;

        /// <summary>Listens on the given port of 127.0.0.1, or on a free one when the port is 0.</summary>
        public RefusingLicenseServer(int port = 0)
        {
            Port = port != 0 ? port : FindFreePort();
            m_listener.Prefixes.Add($"http://127.0.0.1:{Port}/");
        }

        public int Port { get; }

        /// <summary>The value for appSettings LicenseServer.</summary>
        public string Url => $"http://127.0.0.1:{Port}/getlicense.aspx";

        public void Start()
        {
            m_listener.Start();
            m_thread = new Thread(Serve) { IsBackground = true, Name = "RefusingLicenseServer" };
            m_thread.Start();
        }

        public void Stop()
        {
            if (m_listener.IsListening)
            {
                m_listener.Stop();
                m_thread.Join(5000);
            }
        }

        public void Dispose()
        {
            Stop();
            m_listener.Close();
        }

        private void Serve()
        {
            var answer = Encoding.ASCII.GetBytes(RefusalAnswer);
            while (m_listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = m_listener.GetContext();
                }
                catch (Exception)
                {
                    // The listener was stopped.
                    return;
                }

                try
                {
                    context.Response.StatusCode = 200;
                    context.Response.ContentType = "text/plain";
                    context.Response.ContentLength64 = answer.Length;
                    context.Response.OutputStream.Write(answer, 0, answer.Length);
                    context.Response.Close();
                }
                catch (Exception)
                {
                    // The client went away; nothing to answer.
                }
            }
        }

        private static int FindFreePort()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            var port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return port;
        }
    }
}
