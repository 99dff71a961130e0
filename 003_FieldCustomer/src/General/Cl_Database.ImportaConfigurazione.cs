/*
 * Upgrades the local SQLite schema, imports two fixed-width text files into it, and keeps a few
 * counters in PARAMETRI. Allinea_DB compares the stored VERSIONEDB with the upgrade steps and runs
 * each step that is still pending. ImportaConfigurazioneAppCustomer builds a DRANELIO record from
 * the configuration lines and writes it, together with the order progressive and the terminal
 * data, to PARAMETRI and DRANELIO. Importa_Conferme_Ordini flags stored orders as confirmed. Every
 * database call blocks with .Result or .Wait(), which holds up the calling thread, and both
 * importers delete their input file once they finish, even if parsing throws.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using SQLite;
using System.IO;
using Xamarin.Forms;
using FieldCustomer;

namespace FieldCustomer.General
{
    public partial class Cl_Database
    {

        /// <summary>
        /// Runs upgrade steps in ascending order, each guarded by "numero &lt; N", so a database at
        /// version 2 runs only steps 3 and 4 and ends at 4. Each step stamps its own version as
        /// soon as it finishes, which keeps a later call from running it again.
        /// </summary>
        public async void Allinea_DB()
        {
            int numero=0;

            // With no open connection, nothing runs and no version is written.
            if (_database != null)
            {
                numero = 0;

                try
                {
                    // The read is wrapped in a try. If the query fails, for example because
                    // PARAMETRI has no VERSIONEDB column yet, numero stays 0 and every step runs.
                    numero = _database.ExecuteScalarAsync<int>("SELECT VERSIONEDB FROM PARAMETRI").Result;
                }
                catch { }

               
                //aggiorno tabella di articoli per cliente 
                //per btob per ognugno posso indicare articoli abilitati disabilitati

                if (numero<2)
                {
                    // The CREATE is wrapped in its own try, so a table that already exists does
                    // not stop the version stamp that follows. Its primary key is the pair
                    // CLIENTE, ARTICOLO, so each article has at most one row per client.
                    try { _database.ExecuteAsync("CREATE TABLE CLIENTIARTICOLIBtoB(CLIENTE varchar(30), ARTICOLO   varchar(50), ABILITATO varchar(1), PRIMARY KEY(CLIENTE, ARTICOLO ))").Wait(); } catch { }
                    // This stamp sits outside the try, so it is written whether or not the CREATE
                    // succeeded.
                    _database.ExecuteAsync("UPDATE  PARAMETRI set VERSIONEDB =2").Wait();
                }

                if (numero < 3)
                {

                    try
                    {
                        // Both ALTERs share one try. If the first one throws, for example because
                        // the column is already there, the second is not attempted, and the
                        // version is still stamped to 3.
                        _database.ExecuteAsync("ALTER TABLE PARAMETRI Add Blocca_APIDISPO bit default '0'").Wait(); 
                        _database.ExecuteAsync("ALTER TABLE PARAMETRI Add WEB_APIDISPO varchar(100) default ''").Wait();
                    }
                    catch { }
                    _database.ExecuteAsync("UPDATE  PARAMETRI set VERSIONEDB =3").Wait();
                }

                if (numero < 4)
                {
                    try
                    {
                        // The six ALTERs run in sequence inside one try, so the first one that
                        // throws ends the block and the rest are not run. The message is stored in
                        // m and nothing else uses it.
                        _database.ExecuteAsync("ALTER TABLE Testata_Ordine Add Bloccato varchar(1) default ''").Wait();
                        _database.ExecuteAsync("ALTER TABLE Testata_Ordine_Sto Add Bloccato varchar(1) default ''").Wait();
                        _database.ExecuteAsync("ALTER TABLE TEMP_Testata_Ordine Add Bloccato varchar(1) default ''").Wait();

                        _database.ExecuteAsync("ALTER TABLE Righe_Ordini Add Giacenza numeric(11,4)  default 0 ").Wait();
                        _database.ExecuteAsync("ALTER TABLE Righe_Ordini_Sto Add Giacenza numeric(11,4) default 0 ").Wait();
                        _database.ExecuteAsync("ALTER TABLE TEMP_Righe_Ordini Add Giacenza  numeric(11,4)default 0 ").Wait();

                    }
                    catch (Exception ex)
                    {
                        string m = ex.Message; 
                    }
                    // Version 4 is stamped whatever happened in the block above.
                    _database.ExecuteAsync("UPDATE  PARAMETRI set VERSIONEDB =4").Wait();
                }


            }
        }

        /// <summary>
        /// Counts the open order headers and returns the count as text, or an empty string when the
        /// count is zero. For example, 3 rows give "3" and no rows give "".
        /// </summary>
        public string TotOrd_Open()
        {
            int Tot = _database.ExecuteScalarAsync<int>("SELECT Count(*) FROM testata_ordine").Result;


                    if (Tot != 0)
                    {
                        return Tot.ToString();
                    }
                    else
                    {
                        return "";
                    }
        }

        /// <summary>
        /// Imports the configuration file at path stx. If the file does not exist, it returns
        /// without touching the database.
        /// </summary>
        public void ImportaConfigurazioneAppCustomer(string stx)
        {

            if (File.Exists(stx) == false)
            {
                return;
            }

            string stLetturaFile = "";
            int iPosCarattere = 0;
            StreamReader sr = null;

            try
            {

                // Stays "1" unless a line is long enough to carry the progressive override read
                // further down.
                String stProgressivo = "1";
                // imax becomes the highest order number known so far, taken from
                // PARAMETRI.NUMERO_ORDINE and the largest numeroordine in the open and historical
                // headers. With values 120, 135 and 128, imax is 135.
                int imax = _database.ExecuteScalarAsync<int>("SELECT NUMERO_ORDINE FROM PARAMETRI").Result;
                int iProgrssivoTmp = 0;
                

                iProgrssivoTmp = _database.ExecuteScalarAsync<int>("SELECT max(numeroordine) FROM Testata_Ordine").Result;

                if (iProgrssivoTmp > imax)
                {
                    imax = iProgrssivoTmp;
                }

                iProgrssivoTmp= _database.ExecuteScalarAsync<int>("SELECT max(numeroordine) FROM Testata_Ordine_sto").Result;

                if (iProgrssivoTmp > imax)
                {
                    imax = iProgrssivoTmp;
                }


                sr = new StreamReader(stx);

                // Only lines whose first 20 characters, trimmed, equal Cliente_Codice_Fittizio are
                // imported. The first line that does not match ends the loop, and later lines are
                // not read.
                while ((stLetturaFile = sr.ReadLine()) != null && stLetturaFile.Substring(0, 20).Trim() == App.MyApplication.MyParametry.Cliente_Codice_Fittizio)
                {

                    {
                        // Fields are read one after another from offset 20: email (200
                        // characters), password (100), four S flags, agent (10), terminal (3),
                        // card payment (1), marketplace type (100), marketplace user (100) and
                        // marketplace password (100). The text fields for credentials are trimmed
                        // and passed through Cl_Cripto.DecryptString.
                        iPosCarattere = iPosCarattere + 20;
                        DRANELIO myDRANELIO = new DRANELIO();
                        myDRANELIO.CLIENTE = App.MyApplication.MyParametry.Cliente_Codice_Fittizio;

                        myDRANELIO.EMAIL = Cl_Cripto.DecryptString(stLetturaFile.Substring(iPosCarattere, 200).Trim(), "CONFIG_DECRYPT_KEY_PLACEHOLDER");
                        iPosCarattere = iPosCarattere + 200;

                        myDRANELIO.PASSWORD = Cl_Cripto.DecryptString(stLetturaFile.Substring(iPosCarattere, 100).Trim(), "CONFIG_DECRYPT_KEY_PLACEHOLDER");
                        iPosCarattere = iPosCarattere + 100;

                        myDRANELIO.VISUALIZZAPREZZOLORDO = stLetturaFile.Substring(iPosCarattere, 1) == "S";
                        iPosCarattere = iPosCarattere + 1;

                        myDRANELIO.VISUALIZZASCONTI = stLetturaFile.Substring(iPosCarattere, 1) == "S";
                        iPosCarattere = iPosCarattere + 1;

                        myDRANELIO.VISUALIZZAPREZZONETTO = stLetturaFile.Substring(iPosCarattere, 1) == "S";
                        iPosCarattere = iPosCarattere + 1;

                        myDRANELIO.ATTIVATOBTOB = stLetturaFile.Substring(iPosCarattere, 1) == "S";
                        iPosCarattere = iPosCarattere + 1;

                        // TERMINALE is read from offset 334, three characters long. Later it feeds
                        // the minimum progressive and decides whether PARAMETRI and DRANELIO are
                        // updated.
                        myDRANELIO.AGENTE = stLetturaFile.Substring(iPosCarattere, 10).Trim();
                        iPosCarattere = iPosCarattere + 10;

                        myDRANELIO.TERMINALE = stLetturaFile.Substring(iPosCarattere, 3).Trim();
                        iPosCarattere = iPosCarattere + 3;

                        myDRANELIO.PAGACARTA = stLetturaFile.Substring(iPosCarattere, 1).Trim() == "S";
                        iPosCarattere = iPosCarattere + 1;

                        myDRANELIO.TIPOMARKETPLACE = stLetturaFile.Substring(iPosCarattere, 100).Trim();
                        iPosCarattere = iPosCarattere + 100;

                        myDRANELIO.USERMARKETPLACE = Cl_Cripto.DecryptString(stLetturaFile.Substring(iPosCarattere, 100).Trim(), "CONFIG_DECRYPT_KEY_PLACEHOLDER");
                        iPosCarattere = iPosCarattere + 100;

                        myDRANELIO.PASSWORDMARKETPLACE = Cl_Cripto.DecryptString(stLetturaFile.Substring(iPosCarattere, 100).Trim(), "CONFIG_DECRYPT_KEY_PLACEHOLDER");
                        // ORARIOMAX starts at DateTime.MinValue. It keeps that value when the hour
                        // or minute text cannot be converted or forms no valid time of day.
                        myDRANELIO.ORARIOMAX = DateTime.MinValue;

                        try
                        {
                            // The hour comes from the two characters at the current offset and the
                            // minutes from the rest of the line, combined with today's date.
                            myDRANELIO.ORARIOMAX = new DateTime(DateTime.Today.Year, DateTime.Today.Month, DateTime.Today.Day, Convert.ToInt16(stLetturaFile.Substring(iPosCarattere, 2)), Convert.ToInt16(stLetturaFile.Substring(iPosCarattere + 2)), 0);
                        }
                        catch { }

                        //20220824 aggiunto terminale , causale differente dalla standard di ordini inviata a tutti i clienti
                        if (stLetturaFile.Length > 860)
                        {
                            // From here on, fields sit at fixed absolute offsets instead of the
                            // running position: default order reason at 650 (20 characters),
                            // allowed payments at 670 (200 characters) and the terminal-validation
                            // flag at 870.
                            myDRANELIO.ValidaDaTerminale = stLetturaFile.Substring(870, 1) == "S";
                            myDRANELIO.CausaleOrdineDefault = stLetturaFile.Substring(650, 20).Trim();

                            myDRANELIO.PagamentiPermessi = stLetturaFile.Substring(670, 200).Trim();
                        }

                        //20230320 riallinitiao progressivi in base a override
                        if (stLetturaFile.Length >= 881)
                        {
                            try
                            {
                                // The override progressive is read from offset 871, ten
                                // characters. It is raised to imax when it is lower, then raised
                                // to the terminal's first number when it is still lower. For
                                // example, with terminal "12", imax 5 and override "3", it becomes
                                // 5 and then 120001. A conversion error leaves the value reached
                                // so far.
                                stProgressivo = stLetturaFile.Substring(871, 10).Trim();

                                if (imax > Convert.ToInt32(stProgressivo))
                                {
                                    stProgressivo = imax.ToString();
                                }

                                if (Convert.ToInt32(stProgressivo) < Convert.ToInt32(myDRANELIO.TERMINALE + "0001"))
                                {
                                    stProgressivo = Convert.ToInt32(myDRANELIO.TERMINALE + "0001").ToString();
                                }
                            }
                            catch { }
                        }

                        //mi serve per decifrare per capire se ho user password ftp 
                        myDRANELIO.Host_Ftp_Trasmissione = myDRANELIO.Host_Ftp_Trasmissione == null ? "" : myDRANELIO.Host_Ftp_Trasmissione;
                        // The FTP fields are set to empty strings so the UPDATE below receives ""
                        // when the line carries no FTP block.
                        myDRANELIO.User_Ftp_Trasmissione = myDRANELIO.User_Ftp_Trasmissione == null ? "" : myDRANELIO.User_Ftp_Trasmissione;
                        myDRANELIO.Password_Ftp_Trasmissione = myDRANELIO.Password_Ftp_Trasmissione == null ? "" : myDRANELIO.Password_Ftp_Trasmissione;
                        //usato per inivio csv file
                        iPosCarattere = 881;

                        // The FTP host, user and password start at offset 881, each 50 characters,
                        // and each is decrypted the same way as the credentials above.
                        if (stLetturaFile.Length >= 891)
                        {
                            myDRANELIO.Host_Ftp_Trasmissione = Cl_Cripto.DecryptString(stLetturaFile.Substring(iPosCarattere, 50).Trim(), "CONFIG_DECRYPT_KEY_PLACEHOLDER");
                            iPosCarattere = iPosCarattere + 50;

                            myDRANELIO.User_Ftp_Trasmissione = Cl_Cripto.DecryptString(stLetturaFile.Substring(iPosCarattere, 50).Trim(), "CONFIG_DECRYPT_KEY_PLACEHOLDER");
                            iPosCarattere = iPosCarattere + 50;

                            myDRANELIO.Password_Ftp_Trasmissione = Cl_Cripto.DecryptString(stLetturaFile.Substring(iPosCarattere, 50).Trim(), "CONFIG_DECRYPT_KEY_PLACEHOLDER");
                            iPosCarattere = iPosCarattere + 50;

                        }

                        if (stLetturaFile.Length >= 1068)
                        {
                            // SPESEFISSE is six digits in hundredths, so "001250" becomes 12.5. It
                            // is followed by the delivery charge code (30 characters) and a
                            // delivery-selection flag that counts as true only when it is "1".
                            iPosCarattere = 1031;
                            myDRANELIO.SPESEFISSE = Convert.ToDouble(stLetturaFile.Substring(iPosCarattere, 6).Trim()) / 100;
                            iPosCarattere = iPosCarattere + 6;

                            myDRANELIO.CODICESPESECONSEGNA = stLetturaFile.Substring(iPosCarattere, 30).Trim();
                            iPosCarattere = iPosCarattere + 30;

                            myDRANELIO.SELEZIONACONSEGNA = stLetturaFile.Substring(iPosCarattere, 1) == "1";
                            iPosCarattere = iPosCarattere + 1;


                        }

                        Boolean blApiDispoAbilitato = false;
                        string stURLApiDispo = "";

                        // The API flag is the single character at 1118, and the URL is up to 100
                        // characters from 1119. Short lines leave the flag false and the URL
                        // empty.
                        if (stLetturaFile.Length >= 1119)
                        {
                            //BLOCCA -> S se il cliente NON deve usare API DISPO
                            //            e non riceve risposta dal server delle API Dispo
                            //URL -> Invece che in configurazione viene caricato in questi campi che vengono trasmessi dal customer
                            blApiDispoAbilitato = stLetturaFile.Substring(1118, 1) == "S";

                        }

                        if (stLetturaFile.Length >= 1125)
                        {
                            stURLApiDispo = stLetturaFile.Substring(1119, 100).Trim();

                        }

                        //CHECK SE RIPASSA LA STESSA CONFIGURAZIONE
                        if (App.MyApplication.MyParametry.Inizializzato == false)
                        {
                            // The record is inserted only when PARAMETRI was not yet initialised.
                            // On later imports, the existing DRANELIO rows are refreshed by the
                            // UPDATE further down.
                            _database.InsertOrReplaceAsync(myDRANELIO);
                        }

                        // This marks the table as initialised, but it does not change the
                        // in-memory MyParametry.Inizializzato. The checks below therefore still
                        // see the state from before this import.
                        _database.ExecuteAsync("UPDATE PARAMETRI   SET Inizializzato  = '1' ").Wait();



                        // With an empty terminal code, PARAMETRI and DRANELIO keep their previous
                        // values apart from Inizializzato, and the in-memory agent and terminal
                        // are left unchanged.
                        if (myDRANELIO.TERMINALE != "")
                        {
                            App.MyApplication.MyParametry.AGENTE = myDRANELIO.AGENTE;
                            App.MyApplication.MyParametry.TERMINALE = myDRANELIO.TERMINALE;

                            if (App.MyApplication.MyParametry.Inizializzato == false)
                            {
                                // The first import also resets both catalogue dates to
                                // DateTime.MinValue. Both branches write the progressive, the
                                // terminal and the agent as parameters, and set the margin range
                                // to today.
                                _database.ExecuteAsync("UPDATE PARAMETRI   SET   NUMERO_ORDINE = ?  , TERMINALE  = ?, AGENTE = ? ,Data_Aggiornamento_Catalogo='" + DateTime.MinValue.ToString("yyyy-MM-dd HH:mm:ss") + "' , Data_Ultimo_Aggiornamento_Catalogo='" + DateTime.MinValue.ToString("yyyy-MM-dd HH:mm:ss") + "', Data_dal_margine_piu='" + DateTime.Today.ToString("yyyy-MM-dd") + "', data_al_margine_piu='" + DateTime.Today.ToString("yyyy-MM-dd") + "'", stProgressivo, myDRANELIO.TERMINALE, myDRANELIO.AGENTE ?? "").Wait();
                            }
                            else
                            {
                                _database.ExecuteAsync("UPDATE PARAMETRI   SET   NUMERO_ORDINE = ?  , TERMINALE  = ?, AGENTE = ? ,    Data_dal_margine_piu='" + DateTime.Today.ToString("yyyy-MM-dd") + "', data_al_margine_piu='" + DateTime.Today.ToString("yyyy-MM-dd") + "'", stProgressivo, myDRANELIO.TERMINALE, myDRANELIO.AGENTE ?? "").Wait();
                            }

                            if (blApiDispoAbilitato == true)
                            {
                                // Both branches store the same URL and differ only in
                                // Blocca_ApiDispo, which is '1' when the flag at 1118 was "S" and
                                // '0' otherwise.
                                _database.ExecuteAsync("UPDATE PARAMETRI   SET WEB_APIDISPO = ?, Blocca_ApiDispo = '1'", stURLApiDispo);

                              
                            }
                            else
                            {
                                _database.ExecuteAsync("UPDATE PARAMETRI   SET WEB_APIDISPO = ?, Blocca_ApiDispo = '0'", stURLApiDispo);
                            }




                            string stValida = "0";

                            if (myDRANELIO.ValidaDaTerminale)
                            {
                                stValida = "1";
                            }

                            string stPagaCarta = myDRANELIO.PAGACARTA ? "1" : "0";

                            string stSelezionaConsegna = myDRANELIO.SELEZIONACONSEGNA ? "1" : "0";

                            // The UPDATE has no WHERE clause, so it rewrites every DRANELIO row.
                            // Booleans become '1' or '0'. SPESEFISSE is written as a literal with
                            // any comma replaced by a dot, so 12,5 becomes 12.5. The text values
                            // go in as parameters, with null mapped to "".
                            _database.ExecuteAsync("UPDATE DRANELIO   SET  ValidaDaTerminale='" + stValida + "' , " +
                                "CODICESPESECONSEGNA = ?, " +
                                "SELEZIONACONSEGNA = '" + stSelezionaConsegna + "'  , " +
                                "SPESEFISSE = " + myDRANELIO.SPESEFISSE.ToString().Replace(",", ".") + " , " +
                                "CausaleOrdineDefault = ?,  " +
                                "EMAIL = ? , " +
                                "PASSWORD = ? , " +
                                "TIPOMARKETPLACE = ?,  " +
                                "USERMARKETPLACE = ? ,  " +
                                "PASSWORDMARKETPLACE = ?, " +
                                "PAGACARTA=" + stPagaCarta + " , " +
                                "Host_Ftp_Trasmissione = ?  , " +
                                "User_Ftp_Trasmissione  = ?, " +
                                "Password_Ftp_Trasmissione = ?",
                                myDRANELIO.CODICESPESECONSEGNA ?? "",
                                myDRANELIO.CausaleOrdineDefault ?? "",
                                myDRANELIO.EMAIL ?? "",
                                myDRANELIO.PASSWORD ?? "",
                                myDRANELIO.TIPOMARKETPLACE ?? "",
                                myDRANELIO.USERMARKETPLACE ?? "",
                                myDRANELIO.PASSWORDMARKETPLACE ?? "",
                                myDRANELIO.Host_Ftp_Trasmissione ?? "",
                                myDRANELIO.User_Ftp_Trasmissione ?? "",
                                myDRANELIO.Password_Ftp_Trasmissione ?? "").Wait();

                        }                  

                    }              

                }
            }
            finally
            {
                // The finally block closes the reader and then deletes the file, so the file is
                // consumed even when parsing throws. A failure to delete the file is ignored.
                sr.Close();
                sr = null;

                try
                {
                    File.Delete(stx);
                }
                catch { }
            }
        }

        /// <summary>
        /// Reads a confirmation file line by line. The order number is at offset 187 (six
        /// characters) and, when Torbenor is false, a yyyyMMdd date is at offset 197. Each matching
        /// historical order gets BankTransID set to 'X'.
        /// </summary>
        public void Importa_Conferme_Ordini(string stx)
        {

            DateTime myData = DateTime.Today;
            string stData = "";

            if (File.Exists(stx) == false)
            {
                return;
            }

            string stLetturaFile = "";

            stLetturaFile = "";
            StreamReader sr = null;

            try
            {
                sr = new StreamReader(stx);

                while ((stLetturaFile = sr.ReadLine()) != null)
                {
                    stData = "";


                    // Any failure while cutting out the date leaves stData empty, so only the
                    // update by number runs for that line.
                    if (stLetturaFile.Length > 202)
                    {
                        if (App.MyApplication.Torbenor == false)
                        {
                            try
                            {
                                stData = stLetturaFile.Substring(197, 8) + " 00:00:00";
                            }
                            catch { }

                        }

                    }

                    if (stLetturaFile.Length > 188)
                    {

                        // From this point the line variable holds only the six-character order
                        // number, which both UPDATEs use.
                        stLetturaFile = stLetturaFile.Substring(187, 6);

                        _database.ExecuteAsync("UPDATE Testata_Ordine_Sto   SET BankTransID='X' where NumeroOrdine = ? ", stLetturaFile).Wait();
                        if (App.MyApplication.Torbenor == false)
                        {

                            try
                            {
                                // The date is used only when its year is at least 2013, its month
                                // is 1 to 12 and its day is 1 to 31. A non-numeric part throws,
                                // and the catch ignores it.
                                if (stData != "" && stData.Length >= 8)

                                    if (Convert.ToInt32(stData.Substring(0, 4)) >= 2013 && Convert.ToInt32(stData.Substring(4, 2)) >= 1 && Convert.ToInt32(stData.Substring(4, 2)) <= 12 && Convert.ToInt32(stData.Substring(6, 2)) >= 1 && Convert.ToInt32(stData.Substring(6, 2)) <= 31)
                                    {

                                        // yyyyMMdd is rewritten as yyyy-MM-dd 00:00:00 to match
                                        // the stored Data_Ordine text, and the update is repeated
                                        // restricted to that number and date.
                                        _database.ExecuteAsync("UPDATE Testata_Ordine_Sto   SET BankTransID = 'X' where NumeroOrdine = ? AND Data_Ordine = ?", stLetturaFile, stData.Substring(0, 4) + "-" + stData.Substring(4, 2) + "-" + stData.Substring(6, 2) + " 00:00:00").Wait();
                                    }

                            }
                            catch { }
                        }
                       

                       
                    }

                }
            }
            finally
            {

                sr.Close();
                sr = null;

                try
                {
                    File.Delete(stx);
                }
                catch { }
            }
        }

        /// <summary>
        /// Increments the transmission counter in PARAMETRI and returns the new value. The value
        /// stops at 90, so 89 gives 90 and 90 stays 90. Without a connection, it returns 0 and
        /// writes nothing.
        /// </summary>
        public int Prossimo_Prog_Tra()
        {

            int iprogtra = 0;


            if (_database != null)
            {

                iprogtra = _database.ExecuteScalarAsync<int>("SELECT iprogtra FROM PARAMETRI").Result;

                iprogtra = iprogtra + 1;

                if (iprogtra >= 90)
                {
                    iprogtra = 90;
                }

                _database.ExecuteAsync("UPDATE  PARAMETRI set iprogtra =" + iprogtra.ToString()).Wait();

            }

            return iprogtra;
        }

        /// <summary>
        /// Creates TEMP_Testata_Ordine with the order-header columns. Unlike the upgrade steps
        /// there is no try, so an error such as an existing table propagates from Wait().
        /// </summary>
        private void NewMethod()
        {
            _database.ExecuteAsync("CREATE TABLE TEMP_Testata_Ordine(NumeroOrdine  int PRIMARY KEY NOT NULL, Data_Ordine date, Data_Consegna date, Data_Registrazione date, Codice_Terminale varchar(3), Codice_Agente varchar(6), Codice_Cliente varchar(30), Nome_Cliente1 varchar(100), Codice_Pagamento varchar(5), Indirizzo varchar(100), Localita varchar(100), Cap varchar(5), Provincia varchar(2), Numero_Consegna varchar(3), IVA numeric(18, 4), TOTALE numeric(18, 4), Stato varchar(1), Nota TEXT, Tiponota varchar(1), zona varchar(8), Vettore varchar(8), mionumcons varchar(3), miazonacons varchar(4), TotCauzioni numeric(9, 4), BankTransID varchar(50), tipoordine varchar(10), CodicePrenotazione varchar(10), DescrizionePrenotazione varchar(100), totrighe numeric(9, 4), totpezzi numeric(9, 4), totcartoni numeric(9, 4), totpezziuv1 numeric(9, 4), scontocassa numeric(9, 4), DaTrasmettere nvarchar(1)  default 'S', Trasmetti nvarchar(1)  default 'S', Nota_Ordine_Padre text, coord_x numeric(19, 8) default 0, coord_y numeric(19, 8) default 0, Nota_Ordine_Trasportatore text  default '', Codice_Destinazione varchar(10) default '', Nome_Destinazione varchar(50) default '', Indirizzo_Destinazione varchar(50) default'', Localita_Destinazione varchar(50) default'', Cap_Destinazione varchar(5), Prov_Destinazione varchar(2) default'', Abbuono numeric(9, 4) default 0, Ispettore varchar(4) default '', Tipo_FuoriFido varchar(1) default '', Tipo_Documento varchar(8) default '', Trasporto varchar(8) default '', Differito varchar(1), CIVA1 nvarchcar(20), CIVA2 nvarchcar(20), CIVA3 nvarchcar(20), CIVA4 nvarchcar(20), CIVA5 nvarchcar(20), IVAIMPONIBILE1 numeric(11, 4), IVAIMPONIBILE2 numeric(11, 4), IVAIMPONIBILE3 numeric(11, 4), IVAIMPONIBILE4 numeric(11, 4), IVAIMPONIBILE5 numeric(11, 4), IVAIMPOSTA1 numeric(11, 4) default 0, IVADESCRI1 nvarchar(20) default '', IVAIMPOSTA2 numeric(11, 4) default 0, IVADESCRI2 nvarchar(20) default '', IVAIMPOSTA3 numeric(11, 4) default 0, IVADESCRI3 nvarchar(20) default '', IVAIMPOSTA4 numeric(11, 4) default 0, IVADESCRI4 nvarchar(20) default '', IVAIMPOSTA5 numeric(11, 4) default 0, IVADESCRI5 nvarchar(20) default '', scontobors numeric(13, 4) default 0, NOTA_CONTABILITA nvarchar(512) default '', NOTA_FATTURA nvarchar(512) default '', NOTA_MAGAZZINO nvarchar(512) default '', NOTA_RITIRO nvarchar(512) default '', NOTA_CONSEGNATARIO2 nvarchar(512) default '', KIT_QTA int default 0, KIT_INSEGNA nvarchar(200) default '', KIT_RAGIONESOCIALE nvarchar(200) default '', KIT_PROPRIETARIO nvarchar(200), KIT_INDIRIZZO nvarchar(200) default '', KIT_NCIVICO nvarchar(200) default '', KIT_CITTA nvarchar(200) default '', KIT_CAP nvarchar(10) default '', KIT_TELEFONO nvarchar(200) default '', KIT_CELLULARE1 nvarchar(100) default '', KIT_CELLULARE2 nvarchar(100) default '', KIT_EMAIL nvarchar(300) default '', KIT_CHIUSURA nvarchar(50), KIT_ORARI nvarchar(50), KIT_TOTALE numeric(15, 4)  default 0, KIT_MARCHI nvarchar(200) default '', KIT_NOTA  nvarchar(500) default '', NUMERODOCUMENTO int  default 0)").Wait();

           
        }




        /// <summary>
        /// Returns every PARAMETRI row without blocking; the caller awaits the task.
        /// </summary>
        public Task<List<PARAMETRI>> GetParametriAsync()
        {
            return _database.QueryAsync<PARAMETRI>("SELECT * FROM PARAMETRI");
        }

        /// <summary>
        /// Inserts the row, or replaces the one with the same primary key, and returns the task
        /// with the affected row count.
        /// </summary>
        public Task<int> SaveParametriAsync(PARAMETRI par)
        {
            return _database.InsertOrReplaceAsync(par);
        }


    }
}
