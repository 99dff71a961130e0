// Test data in the app's own formats: fixed-width records the parsers read, the customer configuration file, zips of master-data files.
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Text;

namespace FieldCustomer.Tests
{
    public static class SyncData
    {
        // A fixed-width record: blanks, with each value written at its column.
        public static string Riga(int lunghezza, params (int pos, string valore)[] campi)
        {
            // Later fields overwrite earlier ones where they overlap. A value running past
            // lunghezza throws from the StringBuilder indexer.
            var sb = new StringBuilder(new string(' ', lunghezza));
            foreach (var (pos, valore) in campi)
                for (int i = 0; i < valore.Length; i++) sb[pos + i] = valore[i];
            return sb.ToString();
        }

        // appcustomer_<cliente>.000 (Cl_Database.ImportaConfigurazioneAppCustomer): customer, agent, terminal; nothing encrypted.
        public static string Configurazione(string cliente, string agente, string terminale) =>
            Riga(640, (0, cliente), (320, "SSSN"), (324, agente), (334, terminale), (337, "N")) + "\r\n";

        // SIAART (Cl_Database.F_record_Articoli): code, description, pieces per box, macro-category, department, sub-department.
        public static string Articolo(string codice, string descrizione, string macro = "M01", string reparto = "R01", string sottoreparto = "S01") =>
            Riga(800, (0, codice), (15, descrizione), (55, "006"), (70, macro), (73, reparto), (76, sottoreparto));

        // SIAGRU (SOTTOREPARTI): macro-category, department, sub-department, description.
        public static string Gruppo(string macro, string reparto, string sottoreparto, string descrizione) =>
            Riga(60, (0, macro), (3, reparto), (6, sottoreparto), (9, descrizione));

        // SIALIS (Cl_Database.F_record_Listini): type, price list, article, price (6 digits, 2 decimals).
        public static string Listino(string listino, string articolo, string prezzo) =>
            Riga(100, (0, "1"), (1, listino), (9, articolo), (24, prezzo));

        // SIACLI (Cl_Database.F_record_Clienti): code, company name.
        public static string Cliente(string codice, string ragionesociale) =>
            Riga(1500, (0, codice), (10, ragionesociale));

        // SIAGCONS (Cl_Database.F_record_Giri): customer, weekday, carrier, round, sequence.
        public static string Giro(string cliente, int giorno, string giro) =>
            Riga(30, (0, cliente), (10, giorno.ToString()), (11, "C001"), (15, giro), (18, "001"));

        // LOGIN (Cl_Database.F_record_Login): customer, e-mail, password.
        public static string Login(string cliente, string email, string password) =>
            Riga(130, (0, cliente), (30, email), (80, password));

        // A zip (as the server sends: no .zip extension) of text files, CRLF lines.
        public static void Zip(string percorso, Dictionary<string, string[]> files)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(percorso));
            using var zip = ZipFile.Open(percorso, ZipArchiveMode.Create);
            foreach (var f in files)
                using (var w = new StreamWriter(zip.CreateEntry(f.Key).Open(), Encoding.Latin1))
                    foreach (string riga in f.Value) w.Write(riga + "\r\n");
        }

        public static Dictionary<string, string> LeggiZip(string percorso)
        {
            var ret = new Dictionary<string, string>();
            using var zip = ZipFile.OpenRead(percorso);
            foreach (var e in zip.Entries)
                using (var r = new StreamReader(e.Open(), Encoding.Latin1)) ret[e.Name] = r.ReadToEnd();
            return ret;
        }
    }
}
