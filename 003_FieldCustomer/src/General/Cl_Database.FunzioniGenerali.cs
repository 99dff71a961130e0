/*
 * Wraps the shared SQLite connection `_database` with helpers for order headers and lines
 * (current, history and temporary), customer data, login state, catalogue pruning and price and
 * tax arithmetic. Most methods block on `Result` or `Wait()`, so callers get plain values even
 * when the method is declared async. Availability is a two-step flow. `GetArtFor_Disp` builds a
 * `ProductListRequest` of article codes and fills the caller's `TableArticoli` list with
 * conversion data. `Setting_Art_Disp` then takes the responses together with that same list and
 * writes stock and the `Bloccato` flag back. Both steps read and change the global state in
 * `App.MyApplication`: its parameters and the current temporary order.
 */
using FieldCustomer.Models;
using Newtonsoft.Json;
using SQLite;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace FieldCustomer.General
{
    public partial class Cl_Database
    {
        /// <summary>
        /// Returns true only when `TEMP_Righe_Ordini` has at least one row whose `Visionata` is not
        /// "S"; a null `Visionata` counts as not "S". An empty table gives false.
        /// </summary>
        public bool Verifica_TmpOrder()
        {
            var array_list = _database.QueryAsync<TEMP_Righe_Ordini>("SELECT * FROM TEMP_Righe_Ordini ").Result;

            if (array_list.Count > 0)
                return (array_list.Where(ee => ee.Visionata != "S").Count()) > 0;

            return false;
        }



        /// <summary>
        /// Returns `NumeroOrdine` of the first row SQLite happens to return, since the query has no
        /// ORDER BY, or -1 when `Testata_Ordine` is empty.
        /// </summary>
        public int Verifica_Order()
        {
            var array_list = _database.QueryAsync<Testata_Ordine>("SELECT * FROM Testata_Ordine ").Result;

            if (array_list.Count > 0)
            {
                return array_list[0].NumeroOrdine;
            }
            else
            {
                return -1;
            }
        }


        public Testata_Ordine_Sto Leggi_Testata_Ordine_STORICO(int numord)
        {
            // `numord` is an int, so the concatenated text is always a plain number; null is
            // returned when no history header matches.
            var array_list = _database.QueryAsync<Testata_Ordine_Sto>("SELECT * FROM Testata_Ordine_Sto where numeroordine = " + numord).Result;

            if (array_list.Count > 0)
            {
                return array_list[0];
            }
            else
            {
                return null;
            }
        }


        public string Descrizione_Pagamento(string scodice)
        {
            // An unknown payment code yields an empty string rather than null, so callers can show
            // the result directly.
            var array_list = _database.QueryAsync<TABELLE>("SELECT * FROM TABELLE where TIPO='PAG' and Codice=?", scodice).Result;

            if (array_list.Count > 0)
            {
                return array_list[0].DESCRIZIONE;
            }
            else
            {
                return "";
            }
        }




        public Testata_Ordine Leggi_Testata_Ordine(int numord)
        {
            // Same lookup as the history version, but against the current `Testata_Ordine` table.
            var array_list = _database.QueryAsync<Testata_Ordine>("SELECT * FROM Testata_Ordine where numeroordine = " + numord).Result;

            if (array_list.Count > 0)
            {
                return array_list[0];
            }
            else
            {
                return null;
            }

        }


        public List<Righe_Ordini> Leggi_Righe_Ordini(int numord)
        {
            // An order with no lines gives an empty list, not null.
            return _database.QueryAsync<Righe_Ordini>("SELECT * FROM Righe_Ordini where numeroordine = " + numord).Result;
        }

        public List<Righe_Ordini_Sto> Leggi_Righe_Ordini_STORICO(int numord)
        {
            return _database.QueryAsync<Righe_Ordini_Sto>("SELECT * FROM Righe_Ordini_Sto where numeroordine = " + numord).Result;
        }

        public List<TEMP_Righe_Ordini> Leggi_Righe_Ordini_TEMP()
        {
            // Returns every temporary line, with no filter by order number.
            return _database.QueryAsync<TEMP_Righe_Ordini>("SELECT * FROM   TEMP_Righe_Ordini  ").Result;
        }

        public AnagraficaClienti Leggi_Cliente(string scodice)
        {
            // Returns the first customer with that code, or null when none exists.
            var array_list = _database.QueryAsync<AnagraficaClienti>("SELECT * FROM Anagraficaclienti where codice=?", scodice).Result;

            if (array_list.Count > 0)
            {
                return array_list[0];
            }
            else
            {
                return null;
            }
        }


        /// <summary>
        /// Builds the macro-department menu from one of two sources. When `ValleNix` is off, or
        /// `Societa` contains "LINEA" in any letter case, it reads the `SOTTOREPARTI` rows whose
        /// department and sub-department codes are blank. Otherwise it reads `TABELLE` rows of type
        /// 'LIN' whose codes appear in `SIAGRUBtoB`. Each entry gets a photo path only if the file
        /// exists, else an empty string.
        /// </summary>
        public List<MacroModel> Leggi_Macroreparti()
        {
            var tabella = new List<MacroModel>();

            if (!App.MyApplication.ValleNix || ((App.MyApplication.MyParametry.Societa).ToUpper().IndexOf("LINEA") >= 0))
            {
                var List = _database.QueryAsync<SOTTOREPARTI>("SELECT * FROM SOTTOREPARTI where Trim(Codicereparto)='' AND Trim(Codicesottoreparto)='' order by codicemacro").Result;

                foreach (var row in List)
                {
                    // For macro code "05" the file checked is `DirPhoto`/menugruppo05.30k.jpg; the
                    // code is trimmed for this check.
                    var PathImage = System.IO.Path.Combine(App.MyApplication.DirPhoto, "menugruppo" + row.Codicemacro.Trim() + ".30k.jpg");
                    if (System.IO.File.Exists(PathImage))
                    {
                        tabella.Add(new MacroModel { Codice = row.Codicemacro, Descrizione = row.Descrizione, PathFoto = System.IO.Path.Combine(App.MyApplication.DirPhoto, "menugruppo" + row.Codicemacro + ".30k.jpg") });
                    }
                    else
                    {
                        tabella.Add(new MacroModel { Codice = row.Codicemacro, Descrizione = row.Descrizione, PathFoto = "" });
                    }
                }
            }
            else
            {
                var ListaMcr = _database.QueryAsync<TABELLE>("SELECT * FROM TABELLE where tipo='LIN' and codice   in (select codice_macroreparto from SIAGRUBtoB )   ").Result;
                foreach (var qr in ListaMcr)
                {
                    // This branch uses the upper-case ".JPG" extension, which on a case-sensitive
                    // file system names a different file from the ".jpg" in the other branch.
                    if (System.IO.File.Exists(System.IO.Path.Combine(App.MyApplication.DirPhoto, "menugruppo" + qr.CODICE + ".30k.JPG")))
                    {
                        tabella.Add(new MacroModel { Codice = qr.CODICE, Descrizione = qr.DESCRIZIONE, PathFoto = System.IO.Path.Combine(App.MyApplication.DirPhoto, "menugruppo" + qr.CODICE + ".30k.JPG") });
                    }
                    else
                    {
                        tabella.Add(new MacroModel { Codice = qr.CODICE, Descrizione = qr.DESCRIZIONE, PathFoto = "" });
                    }
                }

            }


            return tabella;

        }



        public List<PARTITE> Leggi_Partite(string scodice)
        {
            // Open items (`PARTITE`) for one customer; the list is empty when there are none.
            return _database.QueryAsync<PARTITE>("SELECT * FROM PARTITE where cliente =?", scodice).Result;
        }


        public List<MYVUOTI> Leggi_Vuoti(string scodice, string slistino)
        {
            // Joins the customer's empties balances with the deposit rates of the given price
            // list, keeping rows that match both codes. `TOT` is the crate deposit times the crate
            // balance only, e.g. 2.50 × 4 crates = 10.00; bottle deposits are returned as columns
            // but not added to `TOT`.
            return _database.QueryAsync<MYVUOTI>("SELECT VuotiClienti.Cliente, VuotiClienti.Codice_vuoto, VuotiClienti.Saldocasse " +
            ",  VuotiClienti.Saldobottiglie, SIALISCAU.CODICELISTINO, SIALISCAU.CODICEVUOTO , SIALISCAU.DESCRIZIONE , SIALISCAU.CAUZIONECASSA , SIALISCAU.CAUZIONEBOTTIGLIA" +
"  ,  SIALISCAU.CAUZIONECASSA*VuotiClienti.Saldocasse as TOT FROM VuotiClienti inner join SIALISCAU on (VuotiClienti.Codice_vuoto = SIALISCAU.CODICEVUOTO  ) where CLIENTE =? AND CODICELISTINO = ?", scodice, slistino).Result;
        }


        public List<IMPIANTI> Leggi_Impianti(string scodice)
        {
            // Installed parts for the customer, with the description taken from `SIAMD1` through
            // the inner join; parts missing from `SIAMD1` are left out.
            return _database.QueryAsync<IMPIANTI>("SELECT SIAMD3.CLIENTE, SIAMD3.PARTE, SIAMD1.DESCRIZIONE AS DESCRIZIONEPARTE " +
            ",  SIAMD3.QUANTITA, SIAMD3.DataInst, SIAMD1.PARTE as PARTECOD FROM SIAMD3 inner join SIAMD1 " +
 "on (SIAMD1.PARTE = SIAMD3.PARTE) where CLIENTE =?", scodice).Result;


        }

        /// <summary>
        /// Checks the credentials against the first row of the `DRANELIO` table. It returns an
        /// empty string on success, otherwise a message. Email is tested before password, so when
        /// both are wrong only the email error is reported.
        /// </summary>
        public string Login_OK(string scliente, string semail, string spassword)
        {
            var stato = "";

            var user_data = _database.QueryAsync<LOGIN_APP>("SELECT * FROM DRANELIO  ").Result;

            if (user_data.Count > 0)
            {
                if (user_data[0].Email != semail)
                {
                    stato = "Email errata";
                }
                else if (user_data[0].Password != spassword)
                {
                    stato = "Password errata";
                }

            }
            else
            {
                stato = "Account insesistente";

            }

            return stato;



        }



        /// <summary>
        /// `ListCount.tot` receives the COUNT result; the method returns the number of headers
        /// flagged 'X', or 0.
        /// </summary>
        public int f_quanti_ordBloccati()
        {


            Int32 iok = 0;

            var array_list = _database.QueryAsync<ListCount>("select count(*) as tot from testata_ordine where Bloccato = 'X' ").Result;

            if (array_list.Count > 0)
                iok = array_list[0].tot;



            return iok;

        }



        /// <summary>
        /// Prepares an availability request for the agent's warehouse, asking for calculated
        /// availability.
        /// </summary>
        public ProductListRequest GetArtFor_Disp(ref List<FieldCustomer.Models.TableArticoli> listart, bool solo_order)
        {
            var productList2 = new ProductListRequest();

            productList2.dispType = ProductListRequest.DispType.Calculated;
            productList2.magCode = App.MyApplication.MyParametry.MagazzinoAgente;


            var lart = new List<string>();

            // Full mode: it first clears `Bloccato` on every header, then collects the distinct
            // article codes used by the lines of every header in `Testata_Ordine`. Order-only mode
            // takes the codes already present in `listart`.
            if (!solo_order)
            {
                _database.ExecuteAsync("UPDATE Testata_Ordine set Bloccato='' ").Wait();



                var lk = _database.QueryAsync<LsReqDisp>("SELECT distinct  Righe_Ordini.Codice_Articolo_ordine ,  Articoli.QxcC , " +
     "Articoli.UMStandard , Articoli.FlagPeso , Articoli.Pesopezzo from Righe_Ordini inner join Articoli on " +
     "(Articoli.Codice=Righe_Ordini.Codice_Articolo_ordine  ) where numeroordine in  " +
     "( select NumeroOrdine from Testata_Ordine  )").Result;

                productList2.productList = new string[] { };


                foreach (var q in lk)
                {

                    lart.Add(q.Codice_Articolo_ordine);

                    // `QxcC` is kept only for articles whose standard unit is "C", otherwise 1; a
                    // null `FlagPeso` becomes "". Entries are appended, so anything already in
                    // `listart` stays.
                    listart.Add(new FieldCustomer.Models.TableArticoli()
                    {
                        Codice = q.Codice_Articolo_ordine,
                        QxcC = q.UMStandard == "C" ? q.QxcC : 1,
                        FlagPeso = q.FlagPeso == null ? "" : q.FlagPeso,
                        Pesopezzo = q.Pesopezzo
                    });
                }
            }
            else
            {
                foreach (var q in listart)
                {
                    lart.Add(q.Codice);
                }
            }

            // The array copy already holds the codes, so clearing the working list afterwards does
            // not affect the request.
            productList2.productList = lart.ToArray();

            lart.Clear();
            lart = null;

            return productList2;




        }



        /// <summary>
        /// Applies availability responses. It must receive the `lsart` list filled by
        /// `GetArtFor_Disp` so that weights per piece are known. It returns 0 or 1 in order-only
        /// mode, and the count of blocked headers in full mode.
        /// </summary>
        public int Setting_Art_Disp(List<ProductListResponse> listart, ref List<FieldCustomer.Models.TableArticoli> lsart, bool solo_ord)
        {
            int iok = 0;

            // Resets the previous result before recalculating. Full mode clears the flags and
            // totals on all stored headers. Order-only mode clears only the temporary header flag
            // and the stock on the temporary lines.
            if (!solo_ord)
            {
                _database.ExecuteAsync("update  testata_ordine set Bloccato='', totpezziuv1=0, miazonacons=''   ").Wait();
            }
            else
            {
                App.MyApplication.MyOrder.MyHeaderOrderTemp.Bloccato = "";

                foreach (var myr in App.MyApplication.MyOrder.MyDetailOrderTemp)
                {
                    myr.Giacenza = 0;
                }

            }



            string sx = "";



            foreach (var it in listart)
            {

                // The divisor converts weight stock into pieces for weighed articles. For example,
                // `giacenza` 12.0 with `Pesopezzo` 1.5 gives 8 pieces. Codes absent from `lsart`,
                // or articles that are not weighed, keep the divisor at 1.
                decimal iDivisQx = 1;


                if (lsart.Where(ee => ee.Codice == it.codiceprodotto).Count() > 0)
                {
                    iDivisQx = 1;

                    if (lsart.Where(ee => ee.Codice == it.codiceprodotto).First().FlagPeso == "S" && lsart.Where(ee => ee.Codice == it.codiceprodotto).First().Pesopezzo > 0)
                        iDivisQx = System.Convert.ToDecimal(lsart.Where(ee => ee.Codice == it.codiceprodotto).First().Pesopezzo);


                    lsart.Where(ee => ee.Codice == it.codiceprodotto).First().Giacenza_Ord = System.Convert.ToDouble(it.giacenza / iDivisQx);
                    lsart.Where(ee => ee.Codice == it.codiceprodotto).First().Disponibilita = System.Convert.ToDouble(it.giacenza / iDivisQx);
                }


                if (!solo_ord)
                {
                    // `ToString` follows the current culture, so a comma decimal separator is
                    // replaced by a dot to keep the SQL literal valid, e.g. "8,5" becomes "8.5".
                    // The same value also goes into `ARTICOLI.ETTOLITRI`.
                    _database.ExecuteAsync("UPDATE righe_ordini set giacenza = " + (it.giacenza / iDivisQx).ToString().Replace(",", ".") + " where codice_articolo_ordine=?    ", it.codiceprodotto).Wait();
                    _database.ExecuteAsync("UPDATE ARTICOLI set ETTOLITRI=" + (it.giacenza / iDivisQx).ToString().Replace(",", ".") + " where codice=?", it.codiceprodotto).Wait();


                }
                else
                {
                    // Only temporary lines with the same article code are updated. `sx` becomes
                    // "X" once any such line's ordered plus free quantity exceeds the converted
                    // stock, and it stays "X" afterwards.
                    foreach (var r1 in App.MyApplication.MyOrder.MyDetailOrderTemp)
                    {
                        if (r1.Codice_Articolo_ordine == it.codiceprodotto)
                        {
                            _database.ExecuteAsync("UPDATE ARTICOLI set ETTOLITRI=" + (it.giacenza / iDivisQx).ToString().Replace(",", ".") + " where codice=?", it.codiceprodotto).Wait();

                            r1.Giacenza = System.Convert.ToDouble(it.giacenza / iDivisQx);
                            if ((r1.Quantita_Omaggio_ordine + r1.Quantita_ordine) > r1.Giacenza)
                            {
                                sx = "X";
                            }
                        }
                    }


                }


            }

            if (solo_ord)
            {
                App.MyApplication.MyOrder.MyHeaderOrderTemp.Bloccato = sx;
                // Order-only mode reports 1 when the temporary order is blocked, 0 otherwise.
                iok = sx == "X" ? (1) : (0);
            }
            else
            {
                // Full mode blocks every header having a line where ordered, free and
                // `Omaggiborsellino` quantities together exceed `giacenza`. `ExecuteAsync` returns
                // the number of rows changed, which becomes the result.
                iok = _database.ExecuteAsync(" UPDATE Testata_Ordine set Bloccato='X' , miazonacons='X' where  numeroordine in (select numeroordine from righe_ordini where (Quantita_ordine+Quantita_Omaggio_ordine+Omaggiborsellino)>giacenza )").Result;
            }

            return iok;





        }


        /// <summary>
        /// Prunes catalogue tables. Every statement is awaited synchronously, so the returned task
        /// is already complete.
        /// </summary>
        public async Task ResetTable()
        {
            var versione = _database.QueryAsync<SIAGRUBtoB>("SELECT * FROM SIAGRUBtoB  ").Result;
            bool b_cc = false;
            var conta = versione.Count();

            if (conta > 0)
            {
                b_cc = true;
            }


            // When `SIAGRUBtoB` is empty this step is skipped, because NOT IN over an empty
            // subquery would delete every sub-department.
            if (b_cc)
            {
                _database.ExecuteAsync("DELETE FROM SOTTOREPARTI where CODICEMACRO  not in (select Codice_Macroreparto from SIAGRUBtoB  )").Wait();

            }



            var versione2 = _database.QueryAsync<VENDITAARTICOLI>("SELECT * FROM VENDITAARTICOLI  where Vendibile='1'").Result;
            var conta1 = versione2.Count();


            // The same guard applies here: with no sellable articles every delete would empty its
            // table. `ARTICOLI` is pruned before the final `SOTTOREPARTI` delete, so departments
            // whose articles were all removed are dropped too.
            if (conta1 > 0)
            {
                _database.ExecuteAsync("DELETE FROM STORICO where ARTICOLO not in (select ARTICOLO from VENDITAARTICOLI  where Vendibile='1')").Wait();
                _database.ExecuteAsync("DELETE FROM ARTICOLI where CODICE not in (select ARTICOLO from VENDITAARTICOLI  where Vendibile='1')").Wait();
                _database.ExecuteAsync("DELETE FROM CANVASSD where ARTICOLO not in (select ARTICOLO from VENDITAARTICOLI  where Vendibile='1')").Wait();
                _database.ExecuteAsync("DELETE FROM SOTTOREPARTI where CODICEMACRO not in (select MACROREPARTO from ARTICOLI)").Wait();


            }
        }




        public async Task Update_login_status(string stato)
        {
            // The statement has no WHERE clause, so every `PARAMETRI` row receives the new status.
            _database.ExecuteAsync("UPDATE PARAMETRI SET LOGIN_OK=?", stato).Wait();
        }

        /// <summary>
        /// Demo mode always counts as logged in. Otherwise the first `PARAMETRI` row must hold
        /// exactly "OK"; an empty table gives false.
        /// </summary>
        public bool Verifica_login()
        {
            if (App.MyApplication.Demo)
                return true;
            var array_list = _database.QueryAsync<PARAMETRI>("SELECT * FROM PARAMETRI  ").Result;

            return array_list.Count > 0 && array_list[0].LOGIN_OK == "OK";


        }



        /// <summary>
        /// True only if the first login row for that customer matches both email and password
        /// exactly, case included.
        /// </summary>
        public bool Leggi_Login(string scodice, string email, string spassword)
        {
            var user_data = _database.QueryAsync<LOGIN_APP>("SELECT * FROM LOGIN_APP  where customer =?", scodice).Result;
            return user_data.Count > 0 && (user_data[0].Email == email && user_data[0].Password == spassword);

        }


        /// <summary>
        /// Copies the stored credentials from the first `DRANELIO` row into the ref arguments; if
        /// the table is empty, the caller's values are left unchanged.
        /// </summary>
        public void Return_Login(string scodice, ref string email, ref string spassword)
        {
            var user_data = _database.QueryAsync<LOGIN_APP>("SELECT * FROM DRANELIO   ").Result;
            if (user_data.Count > 0)
            {
                email = user_data[0].Email;
                spassword = user_data[0].Password;
            }




        }



        /// <summary>
        /// Computes the VAT on free goods. The price is reduced to one base unit by dividing by
        /// `QConf`, then scaled with the taxes to the selling unit (C uses `QxcC`, K uses
        /// `QxCCluster`, anything else uses `QxcM`). The result is (price + taxes) × free quantity
        /// × `iva` / 100, and `tasseoma` receives taxes × quantity. Example: `prezzo` 10, `QConf`
        /// 10, unit C with `QxcC` 6, taxes 0.5 per piece, 2 free units and `iva` 22 give (6 + 3) ×
        /// 2 × 22 / 100 = 3.96, with `tasseoma` = 6.
        /// </summary>
        public decimal f_rivalsa_iva(ref decimal tasseoma, string sarticolo, decimal prezzo, int Quantita_Omaggio_Ordine, string sunita, decimal iva, string IW)
        {
            tasseoma = 0;
            var cTaxes = (Decimal)0;

            Decimal accisa = 0, tassa = 0, conai = 0, contro = 0;
            Decimal conv1 = 0;




            if (App.MyApplication.Briravan)
                sunita = "C";

            var array_list = _database.QueryAsync<ARTICOLI>("SELECT * FROM articoli  where codice =?", sarticolo).Result;

            if (array_list.Count() > 0)
            {
                accisa = (Decimal)array_list[0].Accisa;

                tassa = (Decimal)array_list[0].Tassa;

                conai = (Decimal)array_list[0].CONAI;

                contro = (Decimal)array_list[0].Contrassegno;

                cTaxes = accisa + tassa + conai + contro;

                // With `AccisaUv` set, the stored taxes are first divided down to one piece using
                // the factor of the article's standard unit, and they drop to zero unless `IW` is
                // "1". A zero factor throws `DivideByZeroException`.
                if (App.MyApplication.AccisaUv)
                {
                    if (array_list[0].UMStandard == "C")
                    {
                        cTaxes = cTaxes / (Decimal)array_list[0].QxcC;
                    }
                    else if (array_list[0].UMStandard == "U")
                    {
                        cTaxes = cTaxes / (Decimal)array_list[0].QxcM;
                    }
                    else if (array_list[0].UMStandard == "K")
                    {
                        cTaxes = cTaxes / (Decimal)array_list[0].QxCCluster;

                    }

                    if (IW != "1")
                    {
                        cTaxes = 0;
                    }
                }

                prezzo = prezzo / (Decimal)array_list[0].QConf;





                if (sunita == "C")
                {


                    cTaxes = cTaxes * (Decimal)array_list[0].QxcC;
                    prezzo = prezzo * (Decimal)array_list[0].QxcC;




                }
                else if (sunita == "K")
                {



                    cTaxes = cTaxes * (Decimal)array_list[0].QxCCluster;
                    prezzo = prezzo * (Decimal)array_list[0].QxCCluster;




                }
                else
                {


                    cTaxes = cTaxes * (Decimal)array_list[0].QxcM;
                    prezzo = prezzo * (Decimal)array_list[0].QxcM;




                }



                conv1 = (((prezzo + cTaxes) * Quantita_Omaggio_Ordine) * iva / (Decimal)100);





                tasseoma = (Decimal)(cTaxes * Quantita_Omaggio_Ordine);


                return conv1;

            }


            array_list.Clear();
            // An unknown article yields 0, with `tasseoma` already reset to 0.
            return 0;

        }

        /// <summary>
        /// Applies discounts in cascade, each one on the already reduced amount. The first three
        /// are percentages when their `TIPOSCONTO` parameter is "P" and absolute amounts otherwise;
        /// the last is always a percentage. Example: 100 with 10% and 5% gives 85.5, and a final 2%
        /// gives 83.79.
        /// </summary>
        public double f_tot_Impo(double prezzo, double sconto1, double sconto2, double sconto3, double sconto5)
        {
            double dric = 0;
            dric = prezzo;


            if (App.MyApplication.MyParametry.TIPOSCONTO1 == "P")
            {
                dric = dric - (dric * sconto1 / 100);
            }
            else
            {
                dric = dric - sconto1;
            }

            if (App.MyApplication.MyParametry.TIPOSCONTO2 == "P")
            {
                dric = dric - (dric * sconto2 / 100);
            }
            else
            {
                dric = dric - sconto2;
            }

            if (App.MyApplication.MyParametry.TIPOSCONTO3 == "P")
            {
                dric = dric - (dric * sconto3 / 100);
            }
            else
            {
                dric = dric - sconto3;
            }

            dric = dric - (dric * sconto5 / 100);


            return dric;



        }

        public async void Aggiorna_Numeratore_Clienti(string sinum)
        {
            // `sinum` must be numeric or `Convert.ToInt64` throws; the value goes to every counter
            // except the 'ORD' one. Being async void, the method gives the caller no task to
            // await.
            await _database.ExecuteAsync("UPDATE NumeratoreAgenti SET valore = " + Convert.ToInt64(sinum) + " where Tipo <> 'ORD' ");
        }

        public async void Aggiorna_Numeratore(long inum)
        {
            // Sets only the 'ORD' counter.
            await _database.ExecuteAsync("UPDATE NumeratoreAgenti SET valore = " + inum + " where Tipo = 'ORD' ");
        }

        /// <summary>
        /// Runs any statement. A failure is not rethrown; instead the statement and the exception
        /// message are appended to `LogGetGPDisp.txt` in the app's local folder, after a blank
        /// separator line.
        /// </summary>
        public async void EseguiQuery(string squery)
        {
            try
            {
                await _database.ExecuteAsync(squery);
            }
            catch (Exception ec)
            {

                using (System.IO.StreamWriter w = System.IO.File.AppendText(Xamarin.Forms.DependencyService.Get<IFileHelper>().GetLocalFilePath("LogGetGPDisp.txt")))
                {
                    w.WriteLine("");
                    w.WriteLine(squery.Replace("/r/n", ""));

                    w.WriteLine(":Eccezione: " + ec.Message);

                }
            }
        }

        public async Task<bool> f_partinc()
        {
            // True when at least one open item carries a nonzero collected total.
            var q = _database.QueryAsync<PARTITE>("SELECT  TOTALEINCASSO FROM PARTITE where TOTALEINCASSO<>0").Result;

            return q.Count > 0 ? true : false;

        }





        public void EseguiPulArt()
        {
            // Removes articles whose macro-department no longer exists in `SOTTOREPARTI`; the
            // delete runs through `ExecuteScalarAsync` and is waited on.
            _database.ExecuteScalarAsync<int>("DELETE FROM ARTICOLI where macroreparto not in (select CODICEMACRO FROM SOTTOREPARTI)").Wait();

        }
    }
}
