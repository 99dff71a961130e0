/*
 * Runs product-search queries against the local SQLite connection held in _database: promotion
 * article lists, quantity price-list rows, canvass articles with their price-list, discount and
 * deposit data, the promotions that apply to one article, and the next order number. Each method
 * builds SQL text and binds values taken from the customer's destination and from
 * App.MyApplication.MyParametry. Each method then waits on QueryAsync through Result, so the
 * returned Task is already complete. Date windows come from DateTime.Today at call time and are
 * written into the SQL as yyyy-MM-dd text. The three list searches catch every exception and
 * return an empty list, while f_ListaPromoTeldaza and Prossimo_Ordine let exceptions reach the
 * caller.
 */
using SQLite;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace FieldCustomer.General
{
    public partial class Cl_Database
    {
        



        /// <summary>
        /// Returns the PROMO_LISTA_ARTICOLI rows of every promotion in Promo_Testa that belongs to
        /// the customer code in MyParametry.Cliente_Codice_Fittizio and whose validity window
        /// contains today. The method has no await; it waits on the query's Result, so it finishes
        /// before its Task is handed back.
        /// </summary>
        public async Task<List<PROMO_LISTA_ARTICOLI>> Query_Ricerca_Articoli_PROMO_TELDAZA(Cl_Customer mycustomer, TEMP_Testata_Ordine mytestata)
        {
            // The list starts empty, so a failed query gives callers an empty list and never null.
            List<PROMO_LISTA_ARTICOLI> myArticoli = new List<PROMO_LISTA_ARTICOLI>();

            var c = App.MyApplication.MyParametry.Cliente_Codice_Fittizio;

            // Only the part before the first dot is used as the customer code. For example,
            // "C10.3" becomes "C10", and a code with no dot passes through unchanged.
            if (c.IndexOf(".") >= 0)
            {
                c = c.Substring(0, c.IndexOf("."));
            }


            // Today's date is written into the SQL as yyyy-MM-dd text inside date(), so the window
            // is recomputed on every call. Both bounds are inclusive: a promotion whose PromoAl is
            // today still qualifies. Only the customer code is bound, through the single ?
            // placeholder.
            var query_promo = "SELECT * FROM PROMO_LISTA_ARTICOLI where CodicePromo in (select CodicePromo from Promo_Testa where" +
          "	ClienteCodice=?" +
          " AND " +
            "  PromoDal <= date('" + DateTime.Today.ToString("yyyy-MM-dd") + "') and PromoAl >= date('" + DateTime.Today.ToString("yyyy-MM-dd") + "') " +
            "  )";


            try
            {
                // Any failure of the query, such as a missing table or column, is swallowed by the
                // empty catch below, and the empty list created at the start is returned.
                myArticoli = _database.QueryAsync<PROMO_LISTA_ARTICOLI>(query_promo, c).Result;
            }
            catch (Exception ex)
            {

            }

            // The SQL has no ORDER BY, so rows come back in whatever order SQLite produces them.
            return myArticoli;
        }



        /// <summary>
        /// Loads every SIALISQUANTITA row whose CodiceListino equals the price list of the
        /// customer's destination. Like the promotion search, it waits on Result and turns any
        /// exception into an empty list.
        /// </summary>
        public async Task<List<SIALISQUANTITA>> Query_Ricerca_Articoli_PROMO_QUANTITA(Cl_Customer mycustomer, TEMP_Testata_Ordine mytestata)
        {
            List<SIALISQUANTITA> myArticoli = new List<SIALISQUANTITA>();


           

            // The single ? is bound to the destination's CodiceListino. A destination with no
            // matching rows simply yields an empty list.
            var query_promo = "SELECT * FROM SIALISQUANTITA where "+
          "	CodiceListino =?";


            


            try
            {
                // The customer and its MyCustomerDestination are dereferenced inside the try. A
                // null customer or destination therefore raises an exception that is caught, and
                // the method returns the empty list.
                myArticoli = _database.QueryAsync<SIALISQUANTITA>(query_promo, mycustomer.MyCustomerDestination.CodiceListino).Result;
            }
            catch (Exception ex)
            {

            }

            return myArticoli;
        }



        /// <summary>
        /// Finds the canvass articles (Canvassd rows with FLAG 'O') valid today for the agent and
        /// branch. The SQL text and its argument array are chosen by company and application flags.
        /// The one chosen pair is run once at the end, and its rows are mapped to
        /// QUERY_RICERCA_PRODOTTI.
        /// </summary>
        public async Task<List<QUERY_RICERCA_PRODOTTI>> Query_Ricerca_Articoli_Canvass_Omaggio(Cl_Customer mycustomer, TEMP_Testata_Ordine mytestata)
        {
            // Stays empty if the final query throws, so callers always get a list.
            List<QUERY_RICERCA_PRODOTTI> myArticoli = new List<QUERY_RICERCA_PRODOTTI>();

            // Default query. It joins each canvass row to its article (inner join, so canvass rows
            // without an ARTICOLI match are dropped). It then left-joins the deposit list
            // SIALISCAU on CodSconto2 and three LISTINO copies on articolosconto: B with the
            // special list, C with the customer list and BA with the base list. It also left-joins
            // any temporary order line for the same article and six SCONTI copies. D and F match
            // type '3' by articolosconto, E and G match type '4' by CodSconto1, and HBA1 and HBA2
            // match type '4' by a bound article code. Al_tes is compared with yesterday, so a
            // canvass ending yesterday is still listed. More than one TEMP_Righe_Ordini row for an
            // article repeats the canvass row.
            var query_normale = "SELECT    CANVASSD.*,   Canvassd.qtaminima as qtaminima_canvass  , canvassd.sconto as sconto_canvass  " +
                " , canvassd.Prezzo2 as Prezzo2_canvass , canvassd.ID as IDCanvassArticolo,  canvassd.PROGRESSIVO as ProgCanvassArticolo, ARTICOLI.Codice " +
                ",ARTICOLI.articolosconto,ARTICOLI.CodSconto2, ARTICOLI.Tassa " +
                ", ARTICOLI.Accisa  , ARTICOLI.Contrassegno , ARTICOLI.CONAI,ARTICOLI.ettolitri " +
                ",  ARTICOLI.CodPromo		, ARTICOLI.Descrizione, ARTICOLI.QConf,ARTICOLI.IVA, ARTICOLI.QxcC,ARTICOLI.QxcM,ARTICOLI.QxCCluster,ARTICOLI.DesConf" +
                ",ARTICOLI.DesMin,ARTICOLI.DesCluster,ARTICOLI.UMStandard, ARTICOLI.CategoriaBorsellino, ARTICOLI.CodSconto1" +
                ",ARTICOLI.Macroreparto, ARTICOLI.Reparto, " +

                "  B.CODICE as codicelistinospec, B.CODICEARTICOLO as articolospeciale, B.PREZZO as PREZZOSPECIALE_RICERCA, B.SCONTOP1 as SCONTOP1SPECIALE_RICERCA, B.SCONTOP2 as SCONTOP2SPECIALE_RICERCA, B.Flagscontomerce  , B.SCONTOP3 as SCONTOP3SPECIALE_RICERCA, B.SCONTOP4 as SCONTOP4SPECIALE_RICERCA,  " +
                " B.OMAGGIQ AS OmaggiQSPECIALE_RICERCA , B.OMAGGIV AS OmaggiVSPECIALE_RICERCA, " +

                "  C.CODICE as CODICE_LIS_RIF, C.CODICEARTICOLO AS CODICEARTICOLO_LIS_RIF, C.PREZZO as PREZZORIFERIMENTO_RICERCA, C.Flagscontomerce as FlagscontomerceRIFERIMENTO_RICERCA, C.SCONTOP1 as SCONTOP1RIFERIMENTO_RICERCA, C.SCONTOP2 as SCONTOP2RIFERIMENTO_RICERCA, C.SCONTOP3 as SCONTOP3RIFERIMENTO_RICERCA, C.SCONTOP4 as SCONTOP4RIFERIMENTO_RICERCA, " +
                " C.OMAGGIQ AS OmaggiQRIFERIMENTO_RICERCA , C.OMAGGIV AS OmaggiVRIFERIMENTO_RICERCA, " +

                "  BA.CODICE as CODICE_LIS_RIF_BA, BA.Flagscontomerce as FlagscontomerceRIFERIMENTO_BA ,BA.CODICEARTICOLO AS CODICEARTICOLO_LIS_RIF_BA, BA.PREZZO as PREZZORIFERIMENTO_BA, BA.SCONTOP1 as SCONTOP1RIFERIMENTO_BA, BA.SCONTOP2 as SCONTOP2RIFERIMENTO_BA, BA.SCONTOP3 as SCONTOP3RIFERIMENTO_BA, BA.SCONTOP4 as SCONTOP4RIFERIMENTO_BA, " +
                " BA.OMAGGIQ AS OMAGGIQRIFERIMENTO_BA , BA.OMAGGIV AS OMAGGIVRIFERIMENTO_BA, " +
                "    TEMP_Righe_Ordini.Codice_Articolo_ordine,TEMP_Righe_Ordini.Quantita_ordine, TEMP_Righe_Ordini.QxC_ordine, TEMP_Righe_Ordini.UV_ordine,TEMP_Righe_Ordini.Prezzo_Unitario_ordine, TEMP_Righe_Ordini.Quantita_Omaggio_ordine , TEMP_Righe_Ordini.scontoP1_ordine , TEMP_Righe_Ordini.scontoP2_ordine, TEMP_Righe_Ordini.scontoP3_ordine, TEMP_Righe_Ordini.scontoP4_ordine, TEMP_Righe_Ordini.scontoP5_ordine  , TEMP_Righe_Ordini.flagprovvigione1_ordine , TEMP_Righe_Ordini.Nota  " +
                "  , TEMP_Righe_Ordini.IDCanvass, " +

                "  D.GRUPPO as GRUPPO_1, D.TIPO AS TIPO_1, D.CODICEARTICOLO AS ARTICOLO_1,D.DATAINIZIO AS DATAINIZIO_1,D.DATAFINE AS DATAFINE_1, D.Flagmerce as FlagScontoMerce_1, D.SCONTOP1 as SCONTOP1_1, D.SCONTOP2 as SCONTOP2_1,  D.SCONTOP3 as SCONTOP3_1  , D.SCONTOP4 as SCONTOP4_1,      " +
                "  D.OmaggiQ1 as OMAGGIQ1_1, D.ScontoQ1 as SCONTOQ1_1,  " +
                  "E.GRUPPO AS GRUPPO_2, E.TIPO AS TIPO_2, E.CODICEARTICOLO  AS ARTICOLO_2,E.DATAINIZIO AS DATAINIZIO_2,E.DATAFINE As DATAFINE_2, E.SCONTOP1 as SCONTOP1_2, E.SCONTOP2 as SCONTOP2_2,  E.SCONTOP3 as SCONTOP3_2  , E.SCONTOP4 as SCONTOP4_2,        " +
                "  E.OmaggiQ1 as OMAGGIQ1_2, E.ScontoQ1 as SCONTOQ1_2, E.Flagmerce as FlagScontoMerce_2, " +

                 "F.GRUPPO AS GRUPPO_3, F.TIPO AS TIPO_3, F.Flagmerce as FlagScontoMerce_3,F.CODICEARTICOLO as ARTICOLO_3,F.DATAINIZIO AS DATAINIZIO_3,F.DATAFINE AS DATAFINE_3, F.SCONTOP1 as SCONTOP1_3, F.SCONTOP2 as SCONTOP2_3,  F.SCONTOP3 as SCONTOP3_3  , F.SCONTOP4 as SCONTOP4_3  ,     " +
                "  F.OmaggiQ1 as OMAGGIQ1_3,F.ScontoQ1 as SCONTOQ1_3," +
                  "G.Flagmerce as FlagScontoMerce_4,  G.GRUPPO AS GRUPPO_4, G.TIPO AS TIPO_4, G.CODICEARTICOLO AS ARTICOLO_4,G.DATAINIZIO  AS DATAINIZIO_4,G.DATAFINE AS DATAFINE_4, G.SCONTOP1 as SCONTOP1_4, G.SCONTOP2 as SCONTOP2_4,  G.SCONTOP3 as SCONTOP3_4  , G.SCONTOP4 as SCONTOP4_4 ,G.OmaggiQ1 as OMAGGIQ1_4 , G.ScontoQ1 as SCONTOQ1_4 ,G.GRUPPO AS GRUPPO_4, G.TIPO AS TIPO_4, " +
                "  HBA1.CODICEARTICOLO AS ARTICOLO_5,HBA1.Flagmerce as FlagScontoMerce_5,HBA1.DATAINIZIO  AS DATAINIZIO_5,HBA1.DATAFINE AS DATAFINE_5, HBA1.SCONTOP1 as SCONTOP1_5, HBA1.SCONTOP2 as SCONTOP2_5,  HBA1.SCONTOP3 as SCONTOP3_5  , HBA1.SCONTOP4 as SCONTOP4_5 ,HBA1.OmaggiQ1 as OMAGGIQ1_5 , HBA1.ScontoQ1 as SCONTOQ1_5 ,HBA1.GRUPPO AS GRUPPO_5, HBA1.TIPO AS TIPO_5,     " +

                
                " HBA2.CODICEARTICOLO AS ARTICOLO_6,HBA2.DATAINIZIO  AS DATAINIZIO_6,HBA2.DATAFINE AS DATAFINE_6, HBA2.SCONTOP1 as SCONTOP1_6, HBA2.SCONTOP2 as SCONTOP2_6,HBA2.Flagmerce as FlagScontoMerce_6, HBA2.SCONTOP3 as SCONTOP3_6  , HBA2.SCONTOP4 as SCONTOP4_6 ,HBA2.OmaggiQ1 as OMAGGIQ1_6 , HBA2.ScontoQ1 as SCONTOQ1_6 , HBA2.GRUPPO AS GRUPPO_6, HBA2.TIPO AS TIPO_6 " +
                ",SIALISCAU.CODICELISTINO ,  SIALISCAU.CODICEVUOTO , SIALISCAU.DESCRIZIONE ,SIALISCAU.BOTTPERCAS ,	SIALISCAU.CAUZIONECASSA , SIALISCAU.CAUZIONEBOTTIGLIA , " +
                " SIALISCAU.MERCURIALECASSA  , SIALISCAU.MERCURIALEBOTTIGLIA" +
                " FROM  Canvassd " +
                    "  inner join ARTICOLI on (ARTICOLI.Codice= CANVASSD.Articolo  ) " +
                " left outer join SIALISCAU " +
                "  on (CANVASSD.CodSconto2=SIALISCAU.Codicevuoto and SIALISCAU.CODICELISTINO=? ) " +


                "   left outer join LISTINO " +
                "  B on ( " +
                " ( Canvassd.articolosconto= B.Codicearticolo) and " +
                "  B.Codice = ? ) " +

                " left outer join LISTINO " +
                "  C on ( " +
                " ( Canvassd.articolosconto=C.CODICEARTICOLO) and " +
                "  C.CODICE = ? )" +

                " left outer join LISTINO " +
                "  BA on " +
                "  (( (Canvassd.articolosconto=BA.CODICEARTICOLO) ) and " +
                "  BA.CODICE = ? ) " +

                "  	left outer join TEMP_Righe_Ordini " +
                "on Canvassd.articolo = TEMP_Righe_Ordini.Codice_Articolo_ordine  " +

                "  left outer join SCONTI D " +
                "  on ( " +
                " GRUPPO_1= ? AND " +
                " ( ARTICOLO_1=Canvassd.articolosconto) AND " +
                " TIPO_1='3') " +

                " left outer join SCONTI E " +
                " on ( " +
                " GRUPPO_2= ? AND " +
                " ARTICOLO_2=Canvassd.CodSconto1 AND " +
                " TIPO_2='4') " +

                " left outer join SCONTI F " +
                " on ( " +
                " GRUPPO_3= ? AND " +
                " (   ARTICOLO_3=Canvassd.articolosconto) AND " +
                " TIPO_3='3') " +

                " left outer join SCONTI G " +
                " on ( " +
                " GRUPPO_4= ? AND " +
                " ARTICOLO_4=Canvassd.CodSconto1 AND " +
                " TIPO_4='4') " +

                " left outer join SCONTI HBA1 " +
                " on ( " +
                " GRUPPO_5= ? AND " +
                " ARTICOLO_5=? AND " +
                " TIPO_5='4') " +

                " left outer join SCONTI HBA2 " +
                " on ( " +
                " GRUPPO_6= ? AND " +
                " ARTICOLO_6=? AND " +
                " TIPO_6='4') " +
                "  where " +
                "  ( FLAG='O') AND(date(Dal_tes) <= '" + DateTime.Today.ToString("yyyy-MM-dd") + "') AND (date(Al_tes) >= '" + DateTime.Today.AddDays(-1).ToString("yyyy-MM-dd") + "') " +
                "  AND (   Filiale_tes=?  OR Filiale_tes ='')" +
                "AND ( Agente_tes =? OR Agente_tes ='') " +
                "ORDER BY ARTICOLI.descrizione ASC ";

            // Arguments are positional and must follow the ? placeholders in text order. The order
            // is: deposit list, B, C and BA lists, then the group codes for D, E, F and G. Next
            // come the group and article codes for HBA1 (special discount code, SCONTO_BASE) and
            // HBA2 (customer discount code, SCONTO_BASE), then branch and agent. That makes 14
            // values for 14 placeholders; reordering either side silently binds the wrong codes.
            object[] query_args = new object[]
            {
                mycustomer.MyCustomerDestination.ListinoCauzioni,
                mycustomer.MyCustomerDestination.CodiceListinoSpeciale,
                mycustomer.MyCustomerDestination.CodiceListino,
                App.MyApplication.MyParametry.LISTINO_BASE,
                mycustomer.MyCustomerDestination.CodiceScontoSpeciale,
                mycustomer.MyCustomerDestination.CodiceScontoSpeciale,
                mycustomer.MyCustomerDestination.CodiceSconto,
                mycustomer.MyCustomerDestination.CodiceSconto,
                mycustomer.MyCustomerDestination.CodiceScontoSpeciale,
                App.MyApplication.MyParametry.SCONTO_BASE,
                mycustomer.MyCustomerDestination.CodiceSconto,
                App.MyApplication.MyParametry.SCONTO_BASE,
                App.MyApplication.MyParametry.Filiale_Agente,
                App.MyApplication.MyParametry.AGENTE
            };


            // The test is case-insensitive and matches any company name that contains
            // "ENTERPRISE". Such a company gets the same joins without the Filiale_tes filter.
            if(App.MyApplication.MyParametry.Societa.ToUpper().IndexOf("ENTERPRISE")>=0)
            {
                // This text matches the default query up to the WHERE clause. The only difference
                // is that the branch condition is absent, leaving just the agent condition after
                // the date window.
                query_normale = "SELECT    CANVASSD.*,   Canvassd.qtaminima as qtaminima_canvass  , canvassd.sconto as sconto_canvass  " +
                 " , canvassd.Prezzo2 as Prezzo2_canvass , canvassd.ID as IDCanvassArticolo,  canvassd.PROGRESSIVO as ProgCanvassArticolo, ARTICOLI.Codice " +
                 ",ARTICOLI.articolosconto,ARTICOLI.CodSconto2, ARTICOLI.Tassa " +
                 ", ARTICOLI.Accisa  , ARTICOLI.Contrassegno , ARTICOLI.CONAI,ARTICOLI.ettolitri " +
                 ",  ARTICOLI.CodPromo		, ARTICOLI.Descrizione, ARTICOLI.QConf,ARTICOLI.IVA, ARTICOLI.QxcC,ARTICOLI.QxcM,ARTICOLI.QxCCluster,ARTICOLI.DesConf" +
                 ",ARTICOLI.DesMin,ARTICOLI.DesCluster,ARTICOLI.UMStandard, ARTICOLI.CategoriaBorsellino, ARTICOLI.CodSconto1" +
                ",ARTICOLI.Macroreparto, ARTICOLI.Reparto, " +

               
                  "  B.CODICE as codicelistinospec, B.CODICEARTICOLO as articolospeciale, B.PREZZO as PREZZOSPECIALE_RICERCA, B.SCONTOP1 as SCONTOP1SPECIALE_RICERCA, B.SCONTOP2 as SCONTOP2SPECIALE_RICERCA, B.Flagscontomerce  , B.SCONTOP3 as SCONTOP3SPECIALE_RICERCA, B.SCONTOP4 as SCONTOP4SPECIALE_RICERCA,  " +
                " B.OMAGGIQ AS OmaggiQSPECIALE_RICERCA , B.OMAGGIV AS OmaggiVSPECIALE_RICERCA, " +

                "  C.CODICE as CODICE_LIS_RIF, C.CODICEARTICOLO AS CODICEARTICOLO_LIS_RIF, C.PREZZO as PREZZORIFERIMENTO_RICERCA, C.Flagscontomerce as FlagscontomerceRIFERIMENTO_RICERCA, C.SCONTOP1 as SCONTOP1RIFERIMENTO_RICERCA, C.SCONTOP2 as SCONTOP2RIFERIMENTO_RICERCA, C.SCONTOP3 as SCONTOP3RIFERIMENTO_RICERCA, C.SCONTOP4 as SCONTOP4RIFERIMENTO_RICERCA, " +
                " C.OMAGGIQ AS OmaggiQRIFERIMENTO_RICERCA , C.OMAGGIV AS OmaggiVRIFERIMENTO_RICERCA, " +

                "  BA.CODICE as CODICE_LIS_RIF_BA, BA.Flagscontomerce as FlagscontomerceRIFERIMENTO_BA ,BA.CODICEARTICOLO AS CODICEARTICOLO_LIS_RIF_BA, BA.PREZZO as PREZZORIFERIMENTO_BA, BA.SCONTOP1 as SCONTOP1RIFERIMENTO_BA, BA.SCONTOP2 as SCONTOP2RIFERIMENTO_BA, BA.SCONTOP3 as SCONTOP3RIFERIMENTO_BA, BA.SCONTOP4 as SCONTOP4RIFERIMENTO_BA, " +
                " BA.OMAGGIQ AS OMAGGIQRIFERIMENTO_BA , BA.OMAGGIV AS OMAGGIVRIFERIMENTO_BA, " +
				"    TEMP_Righe_Ordini.Codice_Articolo_ordine,TEMP_Righe_Ordini.Quantita_ordine, TEMP_Righe_Ordini.QxC_ordine, TEMP_Righe_Ordini.UV_ordine,TEMP_Righe_Ordini.Prezzo_Unitario_ordine, TEMP_Righe_Ordini.Quantita_Omaggio_ordine , TEMP_Righe_Ordini.scontoP1_ordine , TEMP_Righe_Ordini.scontoP2_ordine, TEMP_Righe_Ordini.scontoP3_ordine, TEMP_Righe_Ordini.scontoP4_ordine, TEMP_Righe_Ordini.scontoP5_ordine  , TEMP_Righe_Ordini.flagprovvigione1_ordine , TEMP_Righe_Ordini.Nota  " +
                "  , TEMP_Righe_Ordini.IDCanvass, " +

                "  D.GRUPPO as GRUPPO_1, D.TIPO AS TIPO_1, D.CODICEARTICOLO AS ARTICOLO_1,D.DATAINIZIO AS DATAINIZIO_1,D.DATAFINE AS DATAFINE_1, D.Flagmerce as FlagScontoMerce_1, D.SCONTOP1 as SCONTOP1_1, D.SCONTOP2 as SCONTOP2_1,  D.SCONTOP3 as SCONTOP3_1  , D.SCONTOP4 as SCONTOP4_1,      " +
                "  D.OmaggiQ1 as OMAGGIQ1_1, D.ScontoQ1 as SCONTOQ1_1,  " +
                  "E.GRUPPO AS GRUPPO_2, E.TIPO AS TIPO_2, E.CODICEARTICOLO  AS ARTICOLO_2,E.DATAINIZIO AS DATAINIZIO_2,E.DATAFINE As DATAFINE_2, E.SCONTOP1 as SCONTOP1_2, E.SCONTOP2 as SCONTOP2_2,  E.SCONTOP3 as SCONTOP3_2  , E.SCONTOP4 as SCONTOP4_2,        " +
                "  E.OmaggiQ1 as OMAGGIQ1_2, E.ScontoQ1 as SCONTOQ1_2, E.Flagmerce as FlagScontoMerce_2, " +

                 "F.GRUPPO AS GRUPPO_3, F.TIPO AS TIPO_3, F.Flagmerce as FlagScontoMerce_3,F.CODICEARTICOLO as ARTICOLO_3,F.DATAINIZIO AS DATAINIZIO_3,F.DATAFINE AS DATAFINE_3, F.SCONTOP1 as SCONTOP1_3, F.SCONTOP2 as SCONTOP2_3,  F.SCONTOP3 as SCONTOP3_3  , F.SCONTOP4 as SCONTOP4_3  ,     " +
                "  F.OmaggiQ1 as OMAGGIQ1_3,F.ScontoQ1 as SCONTOQ1_3," +
                  "G.Flagmerce as FlagScontoMerce_4,  G.GRUPPO AS GRUPPO_4, G.TIPO AS TIPO_4, G.CODICEARTICOLO AS ARTICOLO_4,G.DATAINIZIO  AS DATAINIZIO_4,G.DATAFINE AS DATAFINE_4, G.SCONTOP1 as SCONTOP1_4, G.SCONTOP2 as SCONTOP2_4,  G.SCONTOP3 as SCONTOP3_4  , G.SCONTOP4 as SCONTOP4_4 ,G.OmaggiQ1 as OMAGGIQ1_4 , G.ScontoQ1 as SCONTOQ1_4 ,G.GRUPPO AS GRUPPO_4, G.TIPO AS TIPO_4, " +
                "  HBA1.CODICEARTICOLO AS ARTICOLO_5,HBA1.Flagmerce as FlagScontoMerce_5,HBA1.DATAINIZIO  AS DATAINIZIO_5,HBA1.DATAFINE AS DATAFINE_5, HBA1.SCONTOP1 as SCONTOP1_5, HBA1.SCONTOP2 as SCONTOP2_5,  HBA1.SCONTOP3 as SCONTOP3_5  , HBA1.SCONTOP4 as SCONTOP4_5 ,HBA1.OmaggiQ1 as OMAGGIQ1_5 , HBA1.ScontoQ1 as SCONTOQ1_5 ,HBA1.GRUPPO AS GRUPPO_5, HBA1.TIPO AS TIPO_5,     " +


                " HBA2.CODICEARTICOLO AS ARTICOLO_6,HBA2.DATAINIZIO  AS DATAINIZIO_6,HBA2.DATAFINE AS DATAFINE_6, HBA2.SCONTOP1 as SCONTOP1_6, HBA2.SCONTOP2 as SCONTOP2_6,HBA2.Flagmerce as FlagScontoMerce_6, HBA2.SCONTOP3 as SCONTOP3_6  , HBA2.SCONTOP4 as SCONTOP4_6 ,HBA2.OmaggiQ1 as OMAGGIQ1_6 , HBA2.ScontoQ1 as SCONTOQ1_6 , HBA2.GRUPPO AS GRUPPO_6, HBA2.TIPO AS TIPO_6 " +
                ",SIALISCAU.CODICELISTINO ,  SIALISCAU.CODICEVUOTO , SIALISCAU.DESCRIZIONE ,SIALISCAU.BOTTPERCAS ,	SIALISCAU.CAUZIONECASSA , SIALISCAU.CAUZIONEBOTTIGLIA , " +
                " SIALISCAU.MERCURIALECASSA  , SIALISCAU.MERCURIALEBOTTIGLIA" +
                " FROM  Canvassd " +
                 "  inner join ARTICOLI on (ARTICOLI.Codice= CANVASSD.Articolo  ) " +
                " left outer join SIALISCAU " +
                "  on (CANVASSD.CodSconto2=SIALISCAU.Codicevuoto and SIALISCAU.CODICELISTINO=? ) " +


                "   left outer join LISTINO " +
                "  B on ( " +
                " ( Canvassd.articolosconto= B.Codicearticolo) and " +
                "  B.Codice = ? ) " +

                " left outer join LISTINO " +
                "  C on ( " +
                " ( Canvassd.articolosconto=C.CODICEARTICOLO) and " +
                "  C.CODICE = ? )" +

                " left outer join LISTINO " +
                "  BA on " +
                "  (( (Canvassd.articolosconto=BA.CODICEARTICOLO) ) and " +
                "  BA.CODICE = ? ) " +

                "  	left outer join TEMP_Righe_Ordini " +
                "on Canvassd.articolo = TEMP_Righe_Ordini.Codice_Articolo_ordine  " +

                "  left outer join SCONTI D " +
                "  on ( " +
                 " GRUPPO_1= ? AND " +
                 " ( ARTICOLO_1=Canvassd.articolosconto) AND " +
                  " TIPO_1='3') " +

                " left outer join SCONTI E " +
                " on ( " +
                 " GRUPPO_2= ? AND " +
                 " ARTICOLO_2=Canvassd.CodSconto1 AND " +
                 " TIPO_2='4') " +

                " left outer join SCONTI F " +
                " on ( " +
                 " GRUPPO_3= ? AND " +
                " (   ARTICOLO_3=Canvassd.articolosconto) AND " +
                 " TIPO_3='3') " +

                " left outer join SCONTI G " +
                " on ( " +
                 " GRUPPO_4= ? AND " +
                 " ARTICOLO_4=Canvassd.CodSconto1 AND " +
                 " TIPO_4='4') " +

                " left outer join SCONTI HBA1 " +
                " on ( " +
                 " GRUPPO_5= ? AND " +
                 " ARTICOLO_5=? AND " +
                 " TIPO_5='4') " +

                " left outer join SCONTI HBA2 " +
                " on ( " +
                 " GRUPPO_6= ? AND " +
                 " ARTICOLO_6=? AND " +
                 " TIPO_6='4') " +

                "  where " +
                "  ( FLAG='O') AND(date(Dal_tes) <= '" + DateTime.Today.ToString("yyyy-MM-dd") + "') AND (date(Al_tes) >= '" + DateTime.Today.AddDays(-1).ToString("yyyy-MM-dd") + "')  AND ( Agente_tes =? OR Agente_tes ='') " +
                "ORDER BY ARTICOLI.descrizione ASC ";

                // With the branch placeholder gone there are 13 values. The list is the default
                // order minus Filiale_Agente, and AGENTE stays last to match the final ?.
                query_args = new object[]
                {
                    mycustomer.MyCustomerDestination.ListinoCauzioni,
                    mycustomer.MyCustomerDestination.CodiceListinoSpeciale,
                    mycustomer.MyCustomerDestination.CodiceListino,
                    App.MyApplication.MyParametry.LISTINO_BASE,
                    mycustomer.MyCustomerDestination.CodiceScontoSpeciale,
                    mycustomer.MyCustomerDestination.CodiceScontoSpeciale,
                    mycustomer.MyCustomerDestination.CodiceSconto,
                    mycustomer.MyCustomerDestination.CodiceSconto,
                    mycustomer.MyCustomerDestination.CodiceScontoSpeciale,
                    App.MyApplication.MyParametry.SCONTO_BASE,
                    mycustomer.MyCustomerDestination.CodiceSconto,
                    App.MyApplication.MyParametry.SCONTO_BASE,
                    App.MyApplication.MyParametry.AGENTE
                };


            }
            else
            {

                // Reached only for companies without "ENTERPRISE". When Prinorio is false, neither
                // assignment runs, and the default 14-argument query built above is used.
                if (App.MyApplication.Prinorio)
                {
					 // Both branches of this test assign the same SQL text and arguments, so the
					 // result does not depend on Lorbedor_Lek.
					 if (App.MyApplication.Lorbedor_Lek)
                    {
                        // A reduced query that reads only Canvassd and ARTICOLI and adds
                        // TIPOLOGIA_TES. None of the price-list, discount, deposit or order-line
                        // columns are filled, so those properties of QUERY_RICERCA_PRODOTTI stay
                        // at their defaults. The date window and the branch and agent filters are
                        // the same as in the default query.
                        query_normale = "SELECT    CANVASSD.*,   Canvassd.qtaminima as qtaminima_canvass  ,canvassd.sconto as sconto_canvass  " +
                 " , canvassd.Prezzo2 as Prezzo2_canvass , canvassd.ID as IDCanvassArticolo,  canvassd.PROGRESSIVO as ProgCanvassArticolo, canvassd.TIPOLOGIA_TES AS  Tipologia_tes   , ARTICOLI.Codice " +
                 ",ARTICOLI.articolosconto,ARTICOLI.CodSconto2, ARTICOLI.Tassa " +
                 ", ARTICOLI.Accisa  , ARTICOLI.Contrassegno , ARTICOLI.CONAI,ARTICOLI.ettolitri " +
                 ",  ARTICOLI.CodPromo		, ARTICOLI.Descrizione, ARTICOLI.QConf,ARTICOLI.IVA, ARTICOLI.QxcC,ARTICOLI.QxcM,ARTICOLI.QxCCluster,ARTICOLI.DesConf" +
                 ",ARTICOLI.DesMin,ARTICOLI.DesCluster,ARTICOLI.UMStandard, ARTICOLI.CategoriaBorsellino, ARTICOLI.CodSconto1" +
                ",ARTICOLI.Macroreparto, ARTICOLI.Reparto" +
  
                " FROM  Canvassd " +
                 "  inner join ARTICOLI on (ARTICOLI.Codice= CANVASSD.Articolo  ) " +
                "  where " +
                "  ( FLAG='O') AND(date(Dal_tes) <= '" + DateTime.Today.ToString("yyyy-MM-dd") + "') AND (date(Al_tes) >= '" + DateTime.Today.AddDays(-1).ToString("yyyy-MM-dd") + "') "+
                "  AND (   Filiale_tes=?  OR Filiale_tes ='')" +
                "AND ( Agente_tes =? OR Agente_tes ='') " +
                "ORDER BY ARTICOLI.descrizione ASC ";

                        // Only the branch and the agent remain as placeholders, in that order.
                        query_args = new object[] { App.MyApplication.MyParametry.Filiale_Agente, App.MyApplication.MyParametry.AGENTE };

					 }
					    else
                    {
                        // Same SQL text as the other branch of the Lorbedor_Lek test.
                        query_normale = "SELECT    CANVASSD.*,   Canvassd.qtaminima as qtaminima_canvass  ,canvassd.sconto as sconto_canvass  " +
                 " , canvassd.Prezzo2 as Prezzo2_canvass , canvassd.ID as IDCanvassArticolo,  canvassd.PROGRESSIVO as ProgCanvassArticolo, canvassd.TIPOLOGIA_TES AS  Tipologia_tes   , ARTICOLI.Codice " +
                 ",ARTICOLI.articolosconto,ARTICOLI.CodSconto2, ARTICOLI.Tassa " +
                 ", ARTICOLI.Accisa  , ARTICOLI.Contrassegno , ARTICOLI.CONAI,ARTICOLI.ettolitri " +
                 ",  ARTICOLI.CodPromo		, ARTICOLI.Descrizione, ARTICOLI.QConf,ARTICOLI.IVA, ARTICOLI.QxcC,ARTICOLI.QxcM,ARTICOLI.QxCCluster,ARTICOLI.DesConf" +
                 ",ARTICOLI.DesMin,ARTICOLI.DesCluster,ARTICOLI.UMStandard, ARTICOLI.CategoriaBorsellino, ARTICOLI.CodSconto1" +
                ",ARTICOLI.Macroreparto, ARTICOLI.Reparto" +
  
                " FROM  Canvassd " +
                 "  inner join ARTICOLI on (ARTICOLI.Codice= CANVASSD.Articolo  ) " +
                "  where " +
                "  ( FLAG='O') AND(date(Dal_tes) <= '" + DateTime.Today.ToString("yyyy-MM-dd") + "') AND (date(Al_tes) >= '" + DateTime.Today.AddDays(-1).ToString("yyyy-MM-dd") + "') "+
                "  AND (   Filiale_tes=?  OR Filiale_tes ='')" +
                "AND ( Agente_tes =? OR Agente_tes ='') " +
                "ORDER BY ARTICOLI.descrizione ASC ";

                        // Same two arguments, branch then agent.
                        query_args = new object[] { App.MyApplication.MyParametry.Filiale_Agente, App.MyApplication.MyParametry.AGENTE };

                    }


                }
            }


            try
            {
                // Result columns are matched to QUERY_RICERCA_PRODOTTI properties by name. The
                // aliases keep the values from the B, C and BA price lists and from the six
                // discount joins apart instead of colliding on names like PREZZO or SCONTOP1. A
                // mismatch between placeholders and arguments, or any SQL error, ends in the empty
                // catch.
                myArticoli = _database.QueryAsync<QUERY_RICERCA_PRODOTTI>(query_normale, query_args).Result;
            }
            catch(Exception ex)
            { 

            }

            // The rows are sorted by article description, as the ORDER BY in every variant
            // requires.
            return myArticoli;
        }


        /// <summary>
        /// Returns each promotion detail for the article codart whose promotion is listed in
        /// Promo_Attive_Cliente for the current order's billing customer. Every row combines the
        /// promotion's article entry with its PROMO_TESTA header.
        /// </summary>
        public List<PROMO_ARTICOLO_DETT> f_ListaPromoTeldaza(string codart, string Codfatt)
        {
			// The inner join drops article entries whose promotion has no PROMO_TESTA header. The
			// customer code is trimmed on the column side, so stored padding does not block the
			// match.
			string query = "SELECT PROMO_LISTA_ARTICOLI.*,PROMO_TESTA.* FROM  " +
				"PROMO_LISTA_ARTICOLI inner join PROMO_TESTA on (PROMO_LISTA_ARTICOLI.CodicePromo=PROMO_TESTA.CODICEPROMO ) " +
				"where  " +
				" Codicearticolo=? and  PROMO_LISTA_ARTICOLI.[CodicePromo]  in  (select codicepromo from Promo_Attive_Cliente where trim(CodiceCliente) =?)";
			// The billing code is read from App.MyApplication.MyOrder and trimmed before binding,
			// matching the trim in the SQL. There is no try here, so a null order chain or a query
			// error propagates to the caller.
			return _database.QueryAsync<PROMO_ARTICOLO_DETT>(query, codart, App.MyApplication.MyOrder.MyCustomer.MyCustomerDestination.CodiceFatt.Trim()).Result;
		}



		/// <summary>
		/// Proposes the next order number as the stored Numero_Ordine plus one. It does not write
		/// the new value back, so repeated calls return the same number until something else
		/// updates parametri.
		/// </summary>
		public int Prossimo_Ordine()
        {

            String command = "SELECT Numero_Ordine from parametri ";
            // Only the Numero_Ordine column is selected; the other PARAMETRI properties stay at
            // their defaults.
            List<PARAMETRI> miolista  = _database.QueryAsync<PARAMETRI>(command).Result;
            // An empty parametri table yields -1, which callers can test for as "no number
            // available".
            if (miolista.Count > 0)
            {
                // Only the first returned row is read. For example, a stored 41 gives 42.
                int miocap = miolista[0].Numero_Ordine + 1;
               
                return miocap;

            }
            else
                return -1;

        }



    }


}
