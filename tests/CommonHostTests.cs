using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using EvleRen.Common;
using Microsoft.Win32;
using Xunit;

namespace EvleRen.Tests
{
    /// <summary>
    /// What rests on the host: the trial in the registry, HTTP and the browser.
    /// </summary>
    public class CommonHostTests
    {
        private static string Stamp(DateTime time)
        {
            return time.ToString();
        }

        [Fact]
        public void RegisterHelper_TrialState()
        {
            string soft = "EvleRenTest" + Guid.NewGuid().ToString("N");
            string url = @"SOFTWARE\EvleRen\" + soft;
            try
            {
                // A new trial runs for 30 days; the days left are whole days.
                Assert.Equal(29, RegisterHelper.GetRegisterState(soft));
                Assert.Equal(29, RegisterHelper.GetRegisterState(soft));

                // Text that is no key is refused by both forms, and changes nothing.
                Assert.False(RegisterHelper.RegisterGUID(soft, "not a key"));
                Assert.False(RegisterHelper.RegisterGUID("not a key"));
                Assert.Equal(29, RegisterHelper.GetRegisterState(soft));

                // A trial aged past its end reads as expired, and stays so.
                DateTime past = DateTime.Now.AddDays(-40);
                using (RegistryKey key = Registry.CurrentUser.OpenSubKey(url, true))
                {
                    key.SetValue("guid", RegisterHelper.Encrypt("1|" + Stamp(past) + "|" + Stamp(past) + "|" + Stamp(past.AddDays(30))));
                }
                Assert.Equal(-2, RegisterHelper.GetRegisterState(soft));
                Assert.Equal(-2, RegisterHelper.GetRegisterState(soft));

                // A last start later than now means the clock was set back.
                using (RegistryKey key = Registry.CurrentUser.OpenSubKey(url, true))
                {
                    key.SetValue("guid", RegisterHelper.Encrypt("1|" + Stamp(past) + "|" + Stamp(DateTime.Now.AddDays(2)) + "|" + Stamp(DateTime.Now.AddDays(20))));
                }
                Assert.Equal(-3, RegisterHelper.GetRegisterState(soft));
            }
            finally
            {
                Registry.CurrentUser.DeleteSubKeyTree(url, false);
            }

            int state;
            DateTime date;
            int days = RegisterHelper.GetRegisterState(out state, out date);
            Assert.Equal(0, state);
            Assert.InRange(days, 0, 180);
        }

        /// <summary>
        /// A loopback HTTP server: /utf8 and /gb answer in those encodings, /echo answers the
        /// request's body as it came, /empty answers nothing.
        /// </summary>
        private sealed class Server : IDisposable
        {
            private readonly HttpListener listener = new HttpListener();
            public readonly string Url;
            public byte[] LastBody;

            public Server()
            {
                Url = "http://127.0.0.1:" + FreePort() + "/";
                listener.Prefixes.Add(Url);
                listener.Start();
                Thread thread = new Thread(Serve);
                thread.IsBackground = true;
                thread.Start();
            }

            private void Serve()
            {
                try
                {
                    while (listener.IsListening)
                    {
                        HttpListenerContext context = listener.GetContext();
                        byte[] body;
                        string path = context.Request.Url.AbsolutePath;
                        if (path == "/echo")
                        {
                            MemoryStream request = new MemoryStream();
                            context.Request.InputStream.CopyTo(request);
                            body = LastBody = request.ToArray();
                        }
                        else if (path == "/empty")
                        {
                            body = new byte[0];
                        }
                        else
                        {
                            Encoding encoding = path == "/gb" ? Encoding.GetEncoding("gb2312") : Encoding.UTF8;
                            body = encoding.GetBytes("你好," + context.Request.UserAgent);
                        }
                        // With its length given, the connection stays open for the next request.
                        context.Response.ContentLength64 = body.Length;
                        context.Response.OutputStream.Write(body, 0, body.Length);
                        context.Response.Close();
                    }
                }
                catch (HttpListenerException)
                {
                }
                catch (ObjectDisposedException)
                {
                }
            }

            public void Dispose()
            {
                listener.Close();
            }
        }

        private static int FreePort()
        {
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return port;
        }

        [Fact]
        public void WebHelper_GetAndPost()
        {
            const string agent = "Mozilla/4.0 (compatible; MSIE 6.0; Windows NT 5.1 )";
            using (Server server = new Server())
            {
                // Each call lets its connection go, so more than two to one server go through.
                for (int i = 0; i < 2; i++)
                {
                    Assert.Equal("你好," + agent, WebHelper.GetContentUTF8(server.Url + "utf8"));
                    Assert.Equal("你好," + agent, WebHelper.GetContent(server.Url + "gb"));
                }
                Assert.Equal("你好," + agent, WebHelper.GetModel(server.Url + "utf8"));
                Assert.Equal("", WebHelper.GetModel(server.Url + "empty"));

                Assert.Equal("name=张三&x=1", WebHelper.PostModel(server.Url + "echo", "name=张三&x=1"));
                Assert.Equal(Encoding.GetEncoding("gb2312").GetBytes("name=张三&x=1"), server.LastBody);
                Assert.Equal("name=张三", WebHelper.PostModelUTF8(server.Url + "echo", "name=张三"));
                Assert.Equal(Encoding.UTF8.GetBytes("name=张三"), server.LastBody);
            }

            string refused = "http://127.0.0.1:" + FreePort() + "/";
            Assert.Equal("", WebHelper.GetContent(refused));
            Assert.Equal("", WebHelper.GetModel(refused));
        }

        [Fact]
        public void UrlHelper_OpensTheRegisteredBrowser()
        {
            string browser = Path.Combine(TempFolder.Checkout(), "stubs", "browser", "browser.exe");
            using (RegistryKey key = Registry.ClassesRoot.CreateSubKey(@"HTTP\shell\open\command"))
            {
                key.SetValue("", "\"" + browser + "\" \"%1\"");
            }
            using (TempFolder temp = new TempFolder())
            {
                string log = temp.Combine("urls.txt");
                Environment.SetEnvironmentVariable("EVLEREN_BROWSER_LOG", log);
                try
                {
                    UrlHelper.OpenUrl("http://127.0.0.1:8080/a?b=1&c=2", true);
                    for (int i = 0; i < 100 && !File.Exists(log); i++)
                    {
                        Thread.Sleep(100);
                    }
                    Assert.Equal("http://127.0.0.1:8080/a?b=1&c=2\n", File.ReadAllText(log));
                }
                finally
                {
                    Environment.SetEnvironmentVariable("EVLEREN_BROWSER_LOG", null);
                }
            }
        }
    }
}
