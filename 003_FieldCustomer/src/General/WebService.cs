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
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(100) };

        public bool Verifica_Internet_Web_Service(string url)
        {
            try
            {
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
            request.WriteXml(sw, XmlWriteMode.WriteSchema);
            using (var risposta = client.PostAsync(url, new StringContent(sw.ToString(), Encoding.UTF8, "application/xml")).Result)
            {
                risposta.EnsureSuccessStatusCode();
                DataSet ds = new DataSet();
                ds.ReadXml(new StringReader(risposta.Content.ReadAsStringAsync().Result), XmlReadMode.ReadSchema);
                return ds;
            }
        }

        public bool ReadFileFromServer(Uri fileUri, string fileName, string localDir)
        {
            try
            {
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
