// Stands in for the company's order/master-data web service (INDIRIZZO_WEB_SERVER: DataSet XML in, DataSet XML out) and its stock-availability API (WEB_APIDISPO: ProductListRequest JSON in, ProductListResponse list out), working on a data folder:
// orders/<timestamp>.xml = order DataSets received; tables/*.xml = DataSet XML files sent back on the second round (ricevi_agg="S"); download/ = zips served in --zip mode; stock.txt = lines "code;quantity".
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace FieldCustomer.Stubs
{
    public class CompanyServer
    {
        HttpListener listener;
        string dir;
        int port;
        bool zip;

        public static void Main(string[] args)
        {
            int port = 8085;
            string dir = "companyserver-data";
            bool zip = false;
            for (int i = 0; i < args.Length; i++)
            {
                if (args[i] == "--port") port = int.Parse(args[++i]);
                else if (args[i] == "--data") dir = args[++i];
                else if (args[i] == "--zip") zip = true;
            }
            new CompanyServer().Start(port, dir, zip);
            Console.WriteLine("Company server on http://127.0.0.1:" + port + "/ (stock API under /api/), data " + Path.GetFullPath(dir) + (zip ? ", replies as zip" : "") + ". Ctrl+C stops.");
            Thread.Sleep(Timeout.Infinite);
        }

        public void Start(int port, string dir, bool zip = false)
        {
            this.port = port;
            this.dir = dir;
            this.zip = zip;
            Directory.CreateDirectory(Path.Combine(dir, "orders"));
            Directory.CreateDirectory(Path.Combine(dir, "tables"));
            Directory.CreateDirectory(Path.Combine(dir, "download"));
            listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            listener.Start();
            new Thread(Loop) { IsBackground = true }.Start();
        }

        public void Stop()
        {
            listener.Close();
        }

        void Loop()
        {
            while (true)
            {
                HttpListenerContext ctx;
                try { ctx = listener.GetContext(); }
                catch (Exception) { return; }
                ThreadPool.QueueUserWorkItem(_ => Serve(ctx));
            }
        }

        void Serve(HttpListenerContext ctx)
        {
            try
            {
                string path = ctx.Request.Url.AbsolutePath;
                string body = new StreamReader(ctx.Request.InputStream, Encoding.UTF8).ReadToEnd();
                if (path.StartsWith("/api/", StringComparison.OrdinalIgnoreCase))
                    Reply(ctx, "application/json", Encoding.UTF8.GetBytes(Stock(body)));
                else if (path.StartsWith("/download/"))
                {
                    string file = Path.Combine(dir, "download", Path.GetFileName(path));
                    if (File.Exists(file)) Reply(ctx, "application/zip", File.ReadAllBytes(file));
                    else { ctx.Response.StatusCode = 404; ctx.Response.Close(); }
                }
                else if (ctx.Request.HttpMethod == "POST")
                    Reply(ctx, "application/xml", Encoding.UTF8.GetBytes(WebService(body)));
                else
                    Reply(ctx, "text/plain", Encoding.UTF8.GetBytes("FieldCustomer company web service"));
            }
            catch (Exception e)
            {
                try { ctx.Response.StatusCode = 500; Reply(ctx, "text/plain", Encoding.UTF8.GetBytes(e.Message)); } catch (Exception) { }
            }
        }

        static void Reply(HttpListenerContext ctx, string type, byte[] data)
        {
            ctx.Response.ContentType = type;
            ctx.Response.ContentLength64 = data.Length;
            ctx.Response.OutputStream.Write(data, 0, data.Length);
            ctx.Response.Close();
        }

        string Stock(string body)
        {
            var giacenze = new Dictionary<string, decimal>();
            string file = Path.Combine(dir, "stock.txt");
            if (File.Exists(file))
                foreach (var riga in File.ReadAllLines(file).Select(l => l.Split(';')).Where(p => p.Length >= 2))
                    giacenze[riga[0].Trim()] = decimal.Parse(riga[1].Trim(), CultureInfo.InvariantCulture);
            var codici = JObject.Parse(body)["productList"]?.ToObject<string[]>() ?? new string[0];
            return JsonConvert.SerializeObject(codici.Select(c => new
            {
                codiceprodotto = c,
                giacenza = giacenze.TryGetValue(c, out var q) ? q : 0m,
                controllodisp = giacenze.ContainsKey(c) ? "S" : "N"
            }));
        }

        string WebService(string body)
        {
            var richiesta = new DataSet();
            richiesta.ReadXml(new StringReader(body), XmlReadMode.ReadSchema);
            DataRow par = richiesta.Tables["ParDownLoad"].Rows[0];
            string stamp = DateTime.Now.ToString("yyyyMMddHHmmssfff");
            var risposta = new DataSet("Risposta");

            if (par["ricevi_agg"].ToString() != "S")
            {
                richiesta.WriteXml(Path.Combine(dir, "orders", stamp + ".xml"), XmlWriteMode.WriteSchema);
                DataTable esito = risposta.Tables.Add("TBLESITO");
                esito.Columns.Add("tabella");
                esito.Columns.Add("ESITO");
                foreach (DataTable t in richiesta.Tables)
                    if (t.TableName != "ParDownLoad") esito.Rows.Add(t.TableName, "TRUE");
                DataTable modify = risposta.Tables.Add("Modify");
                modify.Columns.Add("IdModify");
                modify.Rows.Add(DateTime.Now.ToString("yyyyMMddHHmmss"));
            }
            else
            {
                foreach (string file in Directory.GetFiles(Path.Combine(dir, "tables"), "*.xml").OrderBy(f => f))
                {
                    var ds = new DataSet();
                    ds.ReadXml(file);
                    risposta.Merge(ds);
                }
                if (zip)
                {
                    string terminale = par["CodAge"].ToString().Trim();
                    string nome = terminale + "_" + stamp + ".zip";
                    using (var archivio = ZipFile.Open(Path.Combine(dir, "download", nome), ZipArchiveMode.Create))
                    using (var flusso = archivio.CreateEntry(terminale + "_______" + stamp + ".xml").Open())
                        risposta.WriteXml(flusso, XmlWriteMode.WriteSchema);
                    risposta = new DataSet("Risposta");
                    DataTable ft = risposta.Tables.Add("FileTransfer");
                    ft.Columns.Add("PathServer");
                    ft.Columns.Add("FileZip");
                    ft.Rows.Add("http://127.0.0.1:" + port + "/download/", nome);
                }
            }
            var sw = new StringWriter();
            risposta.WriteXml(sw, XmlWriteMode.WriteSchema);
            return sw.ToString();
        }
    }
}
