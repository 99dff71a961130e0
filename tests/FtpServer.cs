// Test helper: the company's FTP server (Debian's pyftpdlib) on 127.0.0.1:21 with a temp folder, one per test class.
using System;
using System.Diagnostics;
using System.IO;

namespace FieldCustomer.Tests
{
    /// <summary>
    /// Runs a pyftpdlib FTP server as a child process on port 21, serving a new temporary folder
    /// with write access for one user. The constructor tries two loopback addresses and keeps the
    /// first where the server reports that it started. Host then tells tests which address to use.
    /// Dispose kills the process and deletes the folder.
    /// </summary>
    public sealed class FtpServer : IDisposable
    {
        public const string Utente = "cliente", Password = "segreta";
        public string Cartella { get; } = Directory.CreateTempSubdirectory("fc-ftp-").FullName;
        public string Host { get; private set; }
        Process server;

        public FtpServer()
        {
            foreach (string host in new[] { "127.0.0.1", "127.0.0.2" })
            {
                server = Process.Start(new ProcessStartInfo("/usr/bin/python3", $"-m pyftpdlib -i {host} -p 21 -u {Utente} -P {Password} -d {Cartella} -w")
                { RedirectStandardError = true });
                string riga;
                // Reads stderr until the start line appears. A null line means the process ended
                // without starting.
                while ((riga = server.StandardError.ReadLine()) != null && !riga.Contains("starting FTP server")) { }
                if (riga != null)
                {
                    // Stderr keeps being drained in the background so the redirected pipe cannot
                    // fill and stall the server.
                    _ = server.StandardError.ReadToEndAsync();
                    Host = host;
                    return;
                }
                // Stops the failed process before the next address is tried.
                Stop();
            }
            throw new InvalidOperationException("pyftpdlib did not start on port 21");
        }

        /// <summary>
        /// Joins path parts under the served folder, for example Percorso("a.zip") is
        /// Cartella/a.zip.
        /// </summary>
        public string Percorso(params string[] parti) => Path.Combine(Cartella, Path.Combine(parti));

        void Stop()
        {
            // Kills the process only if it is still running and waits for it to exit.
            if (server != null && !server.HasExited) { server.Kill(); server.WaitForExit(); }
            server?.Dispose();
        }

        public void Dispose()
        {
            Stop();
            // Deletes the folder with everything uploaded to it.
            Directory.Delete(Cartella, true);
        }
    }
}
