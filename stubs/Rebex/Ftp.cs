// Stand-in for Rebex.Net.Ftp and FtpException: the members the app calls, handed on to FluentFTP.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text.RegularExpressions;
using FluentFTP;

namespace Rebex.Net
{
    public class FtpException : Exception
    {
        public FtpException(string message, Exception inner = null) : base(message, inner) { }
    }

    public class FtpItem
    {
        public string Name { get; set; }
        public bool IsFile { get; set; }
    }

    public class Ftp : IDisposable
    {
        FtpClient client;
        string host;

        public bool IsConnected => host != null;
        public bool IsAuthenticated => client != null && client.IsAuthenticated;

        static T Call<T>(Func<T> f)
        {
            try { return f(); }
            catch (FtpException) { throw; }
            catch (Exception e) when (e is FluentFTP.Exceptions.FtpException || e is SocketException || e is System.IO.IOException || e is TimeoutException)
            { throw new FtpException(e.InnerException?.Message ?? e.Message, e); }
        }

        /// <summary>
        /// Connect here only checks that port 21 answers within 10 seconds and closes that socket
        /// at once; the FTP session itself opens in Login. Rebex's Connect opens the control
        /// connection, whereas here IsConnected turns true after the probe without any FTP
        /// exchange.
        /// </summary>
        public void Connect(string serverName)
        {
            Call(() => { using (var t = new TcpClient()) if (!t.ConnectAsync(serverName, 21).Wait(10000)) throw new TimeoutException("Timeout " + serverName); return 0; });
            host = serverName;
        }

        public void Login(string userName, string password)
        {
            client = new FtpClient(host, new NetworkCredential(userName, password), 21);
            client.Config.DataConnectionType = FtpDataConnectionType.AutoPassive;
            client.Config.SanitizeTraversal = false;
            Call(() => { client.Connect(); return 0; });
        }

        public string ChangeDirectory(string path) => Call(() => { client.SetWorkingDirectory(path); return path; });
        public bool FileExists(string remotePath) => Call(() => client.FileExists(remotePath));
        public DateTime GetFileDateTime(string remotePath) => Call(() => client.GetModifiedTime(remotePath));
        public long GetFileLength(string remotePath) => Call(() => client.GetFileSize(remotePath));
        public void DeleteFile(string remotePath) => Call(() => { client.DeleteFile(remotePath); return 0; });

        public long GetFile(string remotePath, string localPath) => Call(() =>
        {
            if (client.DownloadFile(localPath, remotePath) != FtpStatus.Success) throw new FtpException("Download fallito: " + remotePath);
            return new System.IO.FileInfo(localPath).Length;
        });

        public long PutFile(string localPath, string remotePath) => Call(() =>
        {
            if (client.UploadFile(localPath, remotePath) != FtpStatus.Success) throw new FtpException("Upload fallito: " + remotePath);
            return new System.IO.FileInfo(localPath).Length;
        });

        public List<FtpItem> GetItems(string mask) => Call(() =>
        {
            var re = new Regex("^" + Regex.Escape(mask).Replace(@"\*", ".*").Replace(@"\?", ".") + "$", RegexOptions.IgnoreCase);
            return client.GetListing().Where(i => re.IsMatch(i.Name))
                .Select(i => new FtpItem { Name = i.Name, IsFile = i.Type == FtpObjectType.File }).ToList();
        });

        public void Disconnect()
        {
            if (client != null) Call(() => { client.Disconnect(); return 0; });
            host = null;
        }

        public void Dispose()
        {
            client?.Dispose();
            client = null;
            host = null;
        }
    }
}
