// Stand-in plumbing shared by the two stand-in servers of this folder (the ERP integrator and the
// marketplace hub): one HttpListener on a loopback prefix, one request at a time against the
// in-memory tables, and each table written as a JSON file into the state folder after a change.
using Newtonsoft.Json;
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;

namespace stubs
{
    public abstract class StubServer : IDisposable
    {
        readonly HttpListener listener = new HttpListener();
        protected readonly string stateDir;

        protected StubServer(string prefix, string stateDir)
        {
            this.stateDir = stateDir;
            Directory.CreateDirectory(stateDir);
            listener.Prefixes.Add(prefix);
        }

        public void Start()
        {
            listener.Start();
            new Thread(Listen) { IsBackground = true }.Start();
        }

        void Listen()
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try { context = listener.GetContext(); }
                catch (Exception) { return; }
                ThreadPool.QueueUserWorkItem(_ => Serve(context));
            }
        }

        void Serve(HttpListenerContext context)
        {
            int status;
            string body;
            try
            {
                lock (this) (status, body) = Handle(context.Request);
            }
            catch (Exception ex)
            {
                (status, body) = (500, ex.Message);
            }
            byte[] bytes = Encoding.UTF8.GetBytes(body);
            context.Response.StatusCode = status;
            context.Response.ContentType = "application/json; charset=utf-8";
            context.Response.ContentLength64 = bytes.Length;
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            context.Response.Close();
        }

        protected abstract (int, string) Handle(HttpListenerRequest request);

        protected static string ReadBody(HttpListenerRequest request)
        {
            using (var reader = new StreamReader(request.InputStream, Encoding.UTF8)) return reader.ReadToEnd();
        }

        protected void SaveTable(string name, object table)
        {
            File.WriteAllText(Path.Combine(stateDir, name + ".json"), JsonConvert.SerializeObject(table, Formatting.Indented));
        }

        public void Dispose()
        {
            listener.Close();
        }
    }
}
