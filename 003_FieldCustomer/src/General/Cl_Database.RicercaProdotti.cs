/*
 * Reads the product catalogue and order-PDF data from the local database held in _database,
 * mapping each result row onto a typed row class. Ricerca_Tutti_Prodotti builds one large SQL
 * statement from string fragments and fills a positional parameter list, and the parameters must
 * be added in the same order as the ? placeholders appear in the text. The other three methods run
 * a caller-supplied query as it is. Every method catches any exception from the query and then
 * returns null instead of a list, so callers must handle a null result.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Essentials;

namespace FieldCustomer.General {
    public partial class Cl_Database {



        /// <summary>
        /// Returns one row per article that passes the filters, ordered by description. Each row
        /// carries the article's master data, photo, availability, client history, deposit values,
        /// the lines already in TEMP_Righe_Ordini, three price lists (special, reference and base)
        /// and four discount-table matches. Because every join except the optional range join is a
        /// left outer join, an article with no price, discount or order row still appears, with
        /// those columns null. CodiceScontoSpeciale and CodiceSconto are trimmed without a null
        /// check, so they must not be null.
        /// </summary>
        public async Task<List<QUERY_RICERCA_PRODOTTI>> Ricerca_Tutti_Prodotti(string scodicecliente, string scodiceGamma, string CodiceListinoSpeciale, string CodiceListino, string CodiceScontoSpeciale, string CodiceSconto, string ListinoCauzioni) {

            // Columns taken from the temporary order lines, so products already put in the current
            // order come back with their quantities and discounts.
            string campiOrdine = " TEMP_Righe_Ordini.Sconto9_Ordine ,  TEMP_Righe_Ordini.inOfferta ,TEMP_Righe_Ordini.TipoOmaggioBors ,TEMP_Righe_Ordini.CodBors as CodBors , ";
            // The three price lists each carry their own Maggiorazione column, so each is given
            // its own alias to keep them separate in the result row.
            string campiMaggiorazione = " BA.Maggiorazione as Maggiorazione_BA , B.Maggiorazione as Maggiorazione_Spec , C.Maggiorazione as Maggiorazione_Rif , TEMP_Righe_Ordini.Maggiorazione as Maggiorazione_ordine , TEMP_Righe_Ordini.Formato as Formato_ordine, ";
            string campiGamma = "";
            string joinGamma = "";
            string codiceCliente = scodicecliente;
            // Always added to the WHERE clause, so only articles whose macro department is listed
            // in sottoreparti are returned.
            string filtroMacroreparto = " AND ARTICOLI.MACROREPARTO   in (select codicemacro from sottoreparti)  ";
            // Positional values for the ? placeholders. Their order must match the order of the
            // placeholders in the final query text.
            List<object> parametri = new List<object>();
            // A null range code also passes this test, because null is not equal to "". In that
            // case the join is still added and an empty string is bound to it.
            if (scodiceGamma != "") {
                campiGamma = " SIAGAMMA.* ,";
                // This placeholder comes before all the others in the query text, because the
                // gamma join is the first join added after FROM ARTICOLI. So its value has to be
                // the first one in parametri.
                joinGamma = " inner join SIAGAMMA on (  SIAGAMMA.ARTICOLO = ARTICOLI.CODICE  AND  SIAGAMMA.CODICEGAMMA = ? ) ";
                parametri.Add(scodiceGamma ?? "");
            }

            string ordinamento = " ARTICOLI.DESCRIZIONE";
            string filtroArticoliAbilitati = "";
            // The whitelist applies only when at least one entry in the in-memory client-article
            // list has ABILITATO "A". It then limits the result to the database's enabled
            // articles; when there is no such entry, no whitelist filter is used.
            if (App.MyApplication.LsCliart.Where(ee => ee.ABILITATO == "A").Count() > 0) {
                filtroArticoliAbilitati = " AND ARTICOLI.CODICE IN (SELECT ARTICOLO FROM CLIENTIARTICOLIBtoB where ABILITATO='A')";
            }

            string campiNovita = " VENDITAARTICOLI.Articolo, VENDITAARTICOLI.Novita as NOVITA_ARTICOLO ";

            // The left join keeps every article. Only articles with a sales record whose Novita is
            // '1' get a non-null NOVITA_ARTICOLO.
            string joinNovita = "left outer join VENDITAARTICOLI on(venditaarticoli.Articolo= Articoli.Codice and venditaarticoli.Novita= '1')";

            // Articles marked 'E' in CLIENTIARTICOLIBtoB are always excluded, whether or not the
            // 'A' whitelist is active. The four SCONTI joins differ by the article key and type
            // they accept. D matches articolosconto with type 1 or 3, E matches CodSconto1 with
            // type 3 or 4, F matches articolosconto with type 2 or 3, and G matches CodSconto1
            // with type 4.
            string query = "SELECT  " + campiOrdine + " TEMP_Righe_Ordini.Giacenza as Giacenza_Ord, TEMP_Righe_Ordini.Sconto9_Ordine ,ARTICOLI.Sottoreparto, ARTICOLI.Descrizione as DescrizioneProdotto ,  ARTICOLI.capacita,  ARTICOLI.BUS1,ARTICOLI.BUS2, ARTICOLI.BUS3, ARTICOLI.BUS4, ARTICOLI.Stagione,  ARTICOLI.BLOCCA_OMAGGIO , ARTICOLI.CODICE_VUOTO ,  Articoli.PesoCartone,   STORICO.Maggiorazione AS MaggiorazioneSto1, STORICO.Maggiorazione2 AS MaggiorazioneSto2, STORICO.Maggiorazione3 AS MaggiorazioneSto3, STORICO.Maggiorazione4 AS MaggiorazioneSto4,ARTICOLI.TAG5,ARTICOLI.Sottolinea, ARTICOLI.Fiocco,ARTICOLI.FlagPubbl," + campiMaggiorazione + " TEMP_Righe_Ordini.ScontoQ5 , ARTICOLI.SCONTOMAX,  TEMP_Righe_Ordini.DataConsegna2, FOTO_ARTICOLI.Codice as foto_codice, FOTO_ARTICOLI.Foto1, FOTO_ARTICOLI.Foto2 ,  FOTO_ARTICOLI.width,TEMP_Righe_Ordini.Provvigione as Provvigione_Ordine , FOTO_ARTICOLI.height, " + campiGamma + " ARTICOLI.CategoriaBorsellino,ARTICOLI.margine_minimo , ARTICOLI.margine_massimo , ARTICOLI.Blocca_margine_minimo  ,ARTICOLI.Blocca_margine_massimo ,ARTICOLI.ESCLUDI_CALCOLO_MARGINE  ,ARTICOLI.FlagPeso,ARTICOLI.UM, ARTICOLI.descrizione2,ARTICOLI.MinORd ,STORICO.PREZZO AS PREZZO_STO1,  STORICO.PREZZO2 AS PREZZO_STO2, STORICO.PREZZO3 as PREZZO_STO3, STORICO.PREZZO4 AS PREZZO_STO4,ARTICOLI.PesoPezzo,ARTICOLI.Codice ,ARTICOLI.articolosconto,ARTICOLI.CodSconto2, ARTICOLI.Tassa , ARTICOLI.Accisa  , ARTICOLI.Contrassegno , ARTICOLI.CONAI,ARTICOLI.ettolitri ,  ARTICOLI.CodPromo\t, ARTICOLI.FORMATO, ARTICOLI.BRAND, ARTICOLI.QXPAL, ARTICOLI.QTAMINSCQTA,ARTICOLI.Descrizione, ARTICOLI.QConf,ARTICOLI.IVA, ARTICOLI.QxcC,ARTICOLI.QxcM,ARTICOLI.QxCCluster,ARTICOLI.DesConf,ARTICOLI.DesMin,ARTICOLI.DesCluster,ARTICOLI.UMStandard,ARTICOLI.CodSconto1,ARTICOLI.Macroreparto, ARTICOLI.Reparto,ARTICOLI.costo, B.CODICE as codicelistinospec, B.CODICEARTICOLO as articolospeciale, B.PREZZO as PREZZOSPECIALE_RICERCA, B.SCONTOP1 as SCONTOP1SPECIALE_RICERCA, B.SCONTOP2 as SCONTOP2SPECIALE_RICERCA, B.SCONTOP3 as SCONTOP3SPECIALE_RICERCA, B.SCONTOP4 as SCONTOP4SPECIALE_RICERCA, B.Flagnetto as Flagspec,  B.OMAGGIQ AS OmaggiQSPECIALE_RICERCA , B.OMAGGIV AS OmaggiVSPECIALE_RICERCA, B.PREZZOMINIMO AS PRMINIMOSPECIALE,  B.Flagscontomerce    , C.CODICE as CODICE_LIS_RIF,C.FLAG_INCRE,  C.BLOCCA_PRE_MIN,C.CODICEARTICOLO AS CODICEARTICOLO_LIS_RIF, C.PREZZO as PREZZORIFERIMENTO_RICERCA, C.SCONTOP1 as SCONTOP1RIFERIMENTO_RICERCA, C.SCONTOP2 as SCONTOP2RIFERIMENTO_RICERCA, C.SCONTOP3 as SCONTOP3RIFERIMENTO_RICERCA, C.SCONTOP4 as SCONTOP4RIFERIMENTO_RICERCA, C.Flagnetto as FlagspecRif, C.OMAGGIQ AS OmaggiQRIFERIMENTO_RICERCA , C.OMAGGIV AS OmaggiVRIFERIMENTO_RICERCA, C.PREZZOMINIMO AS PRMINIMORIFERIMENTO,  TEMP_Righe_Ordini.CausaleReso , TEMP_Righe_Ordini.DescrizioneReso, TEMP_Righe_Ordini.scontoP6_ordine as ScontoP6Applicato, TEMP_Righe_Ordini.scontoP6_ordine as ScontoP7Applicato , C.Flagscontomerce as FlagscontomerceRIFERIMENTO_RICERCA, BA.CODICE as CODICE_LIS_RIF_BA, BA.CODICEARTICOLO AS CODICEARTICOLO_LIS_RIF_BA, BA.PREZZO as PREZZORIFERIMENTO_BA, BA.SCONTOP1 as SCONTOP1RIFERIMENTO_BA, BA.SCONTOP2 as SCONTOP2RIFERIMENTO_BA, BA.SCONTOP3 as SCONTOP3RIFERIMENTO_BA, BA.SCONTOP4 as SCONTOP4RIFERIMENTO_BA,  BA.OMAGGIQ AS OMAGGIQRIFERIMENTO_BA , BA.PREZZOMINIMO AS PRMINIMOBASE,  BA.Flagscontomerce as FlagscontomerceRIFERIMENTO_BA, TEMP_Righe_Ordini.Codice_Articolo_ordine,TEMP_Righe_Ordini.Quantita_ordine, TEMP_Righe_Ordini.QxC_ordine, TEMP_Righe_Ordini.UV_ordine,TEMP_Righe_Ordini.Prezzo_Unitario_ordine, TEMP_Righe_Ordini.Scontoborsellino ,TEMP_Righe_Ordini.Omaggiborsellino , TEMP_Righe_Ordini.ConsFatturato ,TEMP_Righe_Ordini.ConsOmaggi ,TEMP_Righe_Ordini.ConsFatturato_old ,TEMP_Righe_Ordini.ConsOmaggi_old , TEMP_Righe_Ordini.Quantita_Omaggio_ordine , TEMP_Righe_Ordini.scontoP1_ordine , TEMP_Righe_Ordini.scontoP2_ordine, TEMP_Righe_Ordini.scontoP3_ordine, TEMP_Righe_Ordini.scontoP4_ordine, TEMP_Righe_Ordini.OmaggiQ5,TEMP_Righe_Ordini.scontoP5_ordine  , TEMP_Righe_Ordini.flagprovvigione1_ordine , TEMP_Righe_Ordini.Nota  , TEMP_Righe_Ordini.IDCanvass as IDCanvass_ordine  ,TEMP_Righe_Ordini.FlagTiposco_Ordine  , D.GRUPPO as GRUPPO_1, D.TIPO AS TIPO_1,D.PREZZO AS PREZZOSCO_1 , E.PREZZO AS PREZZOSCO_2, F.PREZZO AS PREZZO_SCO_3, G.PREZZO AS PREZZOSCO_4 , D.CODICEARTICOLO AS ARTICOLO_1,D.DATAINIZIO AS DATAINIZIO_1,D.DATAFINE AS DATAFINE_1, D.SCONTOP1 as SCONTOP1_1, D.SCONTOP2 as SCONTOP2_1,  D.SCONTOP3 as SCONTOP3_1  , D.SCONTOP4 as SCONTOP4_1,     D.OmaggiQ1 as OMAGGIQ1_1, D.ScontoQ1 as SCONTOQ1_1, D.FlagMerce as FlagScontoMerce_1, E.GRUPPO AS GRUPPO_2, E.TIPO AS TIPO_2, E.CODICEARTICOLO  AS ARTICOLO_2,E.DATAINIZIO AS DATAINIZIO_2,E.DATAFINE As DATAFINE_2, E.SCONTOP1 as SCONTOP1_2, E.SCONTOP2 as SCONTOP2_2,  E.SCONTOP3 as SCONTOP3_2  , E.SCONTOP4 as SCONTOP4_2,       E.OmaggiQ1 as OMAGGIQ1_2, E.ScontoQ1 as SCONTOQ1_2, E.FlagMerce as FlagScontoMerce_2,  F.GRUPPO AS GRUPPO_3, F.TIPO AS TIPO_3, F.CODICEARTICOLO as ARTICOLO_3,F.DATAINIZIO AS DATAINIZIO_3,F.DATAFINE AS DATAFINE_3, F.SCONTOP1 as SCONTOP1_3, F.SCONTOP2 as SCONTOP2_3,  F.SCONTOP3 as SCONTOP3_3  , F.SCONTOP4 as SCONTOP4_3  ,    F.OmaggiQ1 as OMAGGIQ1_3,F.ScontoQ1 as SCONTOQ1_3, F.FlagMerce as FlagScontoMerce_3,   G.GRUPPO AS GRUPPO_4, G.TIPO AS TIPO_4, G.CODICEARTICOLO AS ARTICOLO_4,G.DATAINIZIO  AS DATAINIZIO_4,G.DATAFINE AS DATAFINE_4, G.SCONTOP1 as SCONTOP1_4, G.SCONTOP2 as SCONTOP2_4,  G.SCONTOP3 as SCONTOP3_4  , G.SCONTOP4 as SCONTOP4_4 ,G.OmaggiQ1 as OMAGGIQ1_4 , G.ScontoQ1 as SCONTOQ1_4 ,G.GRUPPO AS GRUPPO_4, G.TIPO AS TIPO_4,G.FlagMerce as FlagScontoMerce_4, " + campiGamma + campiNovita + " ,  SIALISCAU.CODICELISTINO ,  SIALISCAU.CODICEVUOTO , SIALISCAU.DESCRIZIONE ,SIALISCAU.BOTTPERCAS ,   SIALISCAU.CAUZIONECASSA , SIALISCAU.CAUZIONEBOTTIGLIA ,  SIALISCAU.MERCURIALECASSA  , SIALISCAU.MERCURIALEBOTTIGLIA,  STORICO.* , STORICO.PREZZO AS PREZZO_STORICO1,DISPONIBILITA.Articolo as  Articolo_Disponibile  , DISPONIBILITA.DISPONIBILEDAL AS Data_Articolo_Disponibile, DISPONIBILITA.BLOCCATO AS  Blocco_Articolo_Disponibile   FROM ARTICOLI   " + joinGamma + joinNovita
         + "    left outer join DISPONIBILITA on (ARTICOLI.Codice = DISPONIBILITA.Articolo)    left outer join  STORICO on (ARTICOLI.Codice= STORICO.Articolo  and STORICO.Cliente =?) left outer join SIALISCAU   on (ARTICOLI.CodSconto2=SIALISCAU.Codicevuoto and SIALISCAU.CODICELISTINO=? )   left outer join Foto_Articoli on (Articoli.Codice=FOTO_Articoli.Codice)   left outer join LISTINO  B on ( ( ARTICOLI.articolosconto= B.Codicearticolo) and  B.Codice = ? )  left outer join LISTINO C on ( ( ARTICOLI.articolosconto=C.CODICEARTICOLO) and  C.CODICE = ? ) left outer join LISTINO BA on  (( (ARTICOLI.articolosconto=BA.CODICEARTICOLO) ) and  BA.CODICE = ? )   left outer join TEMP_Righe_Ordini on ARTICOLI.codice = TEMP_Righe_Ordini.Codice_Articolo_ordine   left outer join SCONTI D on ( trim(GRUPPO_1)= ? AND ( trim(ARTICOLO_1)=Trim(ARTICOLI.articolosconto))AND (TIPO_1='3' OR TIPO_1='1'))  left outer join SCONTI E on ( trim(GRUPPO_2)= ? AND trim(ARTICOLO_2)=Trim(ARTICOLI.CodSconto1) AND (TIPO_2='4' OR TIPO_2='3' ))   left outer join SCONTI F on ( Trim(GRUPPO_3)= ? AND (   Trim(ARTICOLO_3)=Trim(ARTICOLI.articolosconto)) AND (TIPO_3='3' OR TIPO_3='2'))   left outer join SCONTI G on ( Trim(GRUPPO_4)= ? AND Trim(ARTICOLO_4)=Trim(ARTICOLI.CodSconto1) AND TIPO_4='4')      where    ARTICOLI.Codice>''   AND ARTICOLI.CODICE NOT IN (SELECT ARTICOLO FROM CLIENTIARTICOLIBtoB where abilitato='E') " + filtroArticoliAbilitati + filtroMacroreparto + "  ORDER BY " + ordinamento + " ASC ";

            // The placeholders after the gamma code, in order, are: STORICO client, SIALISCAU
            // deposit list, listino B (special), listino C (reference), listino BA (base), then
            // the groups for SCONTI D, E, F and G.
            parametri.Add(codiceCliente ?? "");
            parametri.Add(ListinoCauzioni ?? "");
            parametri.Add(CodiceListinoSpeciale ?? "");
            parametri.Add(CodiceListino ?? "");
            // The base price list comes from application parameters rather than from the caller,
            // so BA is looked up the same way for every client.
            parametri.Add(App.MyApplication.MyParametry.LISTINO_BASE ?? "");
            // The special discount group is bound twice, once for D and once for E. The regular
            // group is then bound twice, for F and G. For example, with gamma "G1" the array
            // becomes G1, client, deposit list, special list, list, base list, special discount,
            // special discount, discount, discount.
            parametri.Add(CodiceScontoSpeciale.Trim());
            parametri.Add(CodiceScontoSpeciale.Trim());
            parametri.Add(CodiceSconto.Trim());
            parametri.Add(CodiceSconto.Trim());

            // Stays null if the query throws, so a failed search gives null, while a search with
            // no matches gives an empty list.
            List<QUERY_RICERCA_PRODOTTI> ls = null;

            try {
                ls = await this._database.QueryAsync<QUERY_RICERCA_PRODOTTI>(query, parametri.ToArray());
            } catch (Exception ex) { }

            return ls;
        }

        /// <summary>
        /// Runs the given SQL text as it is and maps each row onto TESTATA_ORDINEPDF for the order
        /// PDF header. If the query fails, it returns null.
        /// </summary>
        public async Task<List<TESTATA_ORDINEPDF>> Leggi_Testata_OrdinePDF(string squery) {

            List<TESTATA_ORDINEPDF> ls = null;

            try {
                ls = await this._database.QueryAsync<TESTATA_ORDINEPDF>(squery);
            } catch (Exception ex) { }

            return ls;
        }

        /// <summary>
        /// Same pattern as the header reader, but it maps the rows onto RIGHE_ORDINEPDF for the
        /// order's line items.
        /// </summary>
        public async Task<List<RIGHE_ORDINEPDF>> Leggi_Righe_OrdinePDF(string squery) {

            List<RIGHE_ORDINEPDF> ls = null;

            try {
                ls = await this._database.QueryAsync<RIGHE_ORDINEPDF>(squery);
            } catch (Exception ex) { }

            return ls;
        }

        /// <summary>
        /// Maps the rows of the given query onto AnagraficaClienti for billing data. As with the
        /// other readers, the column names in the query must match the property names to be filled,
        /// and any exception results in null.
        /// </summary>
        public async Task<List<AnagraficaClienti>> Leggi_Fatturazione(string squery) {

            List<AnagraficaClienti> ls = null;

            try {
                ls = await this._database.QueryAsync<AnagraficaClienti>(squery);
            } catch (Exception ex) { }

            return ls;
        }

    }
}
