// The company's web-service client (IVerifica_Internet_Web_Service, IDownloadOrdini, IReadFileFromServer) over plain HTTP: DataSet XML with schema both ways.
using System;
using System.Data;
using System.IO;
using System.Net.Http;
using System.Text;

[assembly: Xamarin.Forms.Dependency(typeof(FieldCustomer.General.WebService))]

namespace FieldCustomer.General
{
    public interface IVerifica_Internet_Web_Service
    {
        bool Verifica_Internet_Web_Service(string url);
    }

    public interface IDownloadOrdini
    {
        DataSet DownloadOrdini(DataSet request, string url, string localRxDir);
    }

    public interface IReadFileFromServer
    {
        bool ReadFileFromServer(Uri fileUri, string fileName, string localDir);
    }

    public class WebService : IVerifica_Internet_Web_Service, IDownloadOrdini, IReadFileFromServer
    {
        /// <summary>
        /// One client is shared by every call of this service, and each request has a 100-second
        /// timeout. Every call blocks on .Result, so a timeout or transport failure reaches the
        /// caller as an exception unless the method catches it.
        /// </summary>
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(100) };

        public bool Verifica_Internet_Web_Service(string url)
        {
            try
            {
                // Any HTTP response counts as reachable, whatever its status code, even 404 or
                // 500. Only an exception, such as no connection, a timeout or a malformed URL,
                // gives false.
                using (var risposta = client.GetAsync(url).Result)
                    return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        public DataSet DownloadOrdini(DataSet request, string url, string localRxDir)
        {
            StringWriter sw = new StringWriter();
            // The request is sent with its inline schema, so the server can rebuild the typed
            // tables.
            request.WriteXml(sw, XmlWriteMode.WriteSchema);
            using (var risposta = client.PostAsync(url, new StringContent(sw.ToString(), Encoding.UTF8, "application/xml")).Result)
            {
                // A non-success status throws here, and nothing in this method catches it.
                risposta.EnsureSuccessStatusCode();
                DataSet ds = new DataSet();
                string xml = risposta.Content.ReadAsStringAsync().Result;
                // The schema is read first and checked before any row is loaded. The data is then
                // read with IgnoreSchema, so the column types checked here are the ones used to
                // parse the rows.
                ds.ReadXmlSchema(new StringReader(xml));
                VerificaTipiColonne(ds);
                ds.ReadXml(new StringReader(xml), XmlReadMode.IgnoreSchema);
                return ds;
            }
        }

        private static void VerificaTipiColonne(DataSet ds)
        {
            foreach (DataTable tabella in ds.Tables)
                foreach (DataColumn colonna in tabella.Columns)
                {
                    Type t = colonna.DataType;
                    // Allowed types are primitives, string, decimal, DateTime, DateTimeOffset,
                    // TimeSpan, Guid and byte[]. A column of any other type stops the whole
                    // download before any data is read.
                    if (!(t.IsPrimitive || t == typeof(string) || t == typeof(decimal) || t == typeof(DateTime)
                        || t == typeof(DateTimeOffset) || t == typeof(TimeSpan) || t == typeof(Guid) || t == typeof(byte[])))
                        throw new InvalidDataException("Tipo di colonna non consentito: " + t.FullName);
                }
        }

        public bool ReadFileFromServer(Uri fileUri, string fileName, string localDir)
        {
            try
            {
                // An existing directory is left as it is. WriteAllBytes then replaces any file of
                // the same name, and any failure returns false.
                Directory.CreateDirectory(localDir);
                byte[] dati = client.GetByteArrayAsync(fileUri).Result;
                File.WriteAllBytes(Path.Combine(localDir, fileName), dati);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
