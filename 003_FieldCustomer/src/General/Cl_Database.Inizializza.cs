// Cl_Database.Inizializza: opens the app's SQLite database and, when the file is new, creates the tables the code uses.
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using SQLite;

namespace FieldCustomer.General
{
    public partial class Cl_Database
    {
        /// <summary>
        /// Each type listed here gets a table when the database file is new, built by Crea_Tabella
        /// from its sqlite-net mapping in this order. PARAMETRI must be in the list, because the
        /// ALTER statements below extend it.
        /// </summary>
        static readonly Type[] Tabelle = {
            typeof(PARAMETRI), typeof(LOGIN_APP), typeof(LOCANDINE), typeof(SIACLIF), typeof(SIACVWL), typeof(SIACVBL), typeof(PARTITE), typeof(VuotiClienti), typeof(SIABL),
            typeof(Righe_Ordini_Sto), typeof(TEMP_Righe_Ordini), typeof(LANLENOR_SCOCAR), typeof(SIAPROVVIGIONI), typeof(REGIONI), typeof(SIAGIRI_CHIUSURE), typeof(LANLENOR_CFGGRP),
            typeof(COSTITrasporto), typeof(BORSELLINO_REPARTO), typeof(CALCOLO_DATE_AXD), typeof(CANVASSM_MAX_QTA), typeof(NUMECLIENTI), typeof(NUMERATORI), typeof(SCONTI_MIX),
            typeof(ARTICOLI), typeof(FOTO_ARTICOLI), typeof(Testata_Ordine), typeof(TEMP_Testata_Ordine), typeof(Testata_Ordine_Sto), typeof(SIALISQUANTITA), typeof(PERIODOVOLANTINI),
            typeof(Righe_Ordini), typeof(SIAFORART), typeof(DRANELIO), typeof(VENDITAARTICOLI), typeof(TABELLE), typeof(AGENTI), typeof(AnagraficaClienti), typeof(CANVASSD),
            typeof(FieldCustomer.Models.CANVASSM), typeof(DIECIPIUTRE), typeof(DISPONIBILITA), typeof(DISPONIBILITA_INT), typeof(GIRICONSEGNA), typeof(LISTINO), typeof(PROMO_ATTIVE_CLIENTE),
            typeof(PROMO_LISTA_ARTICOLI), typeof(PROMO_RIGHE_FILTRO), typeof(PROMO_TESTA), typeof(Righe_Documenti), typeof(Testata_Documenti), typeof(SCONTI), typeof(SCONTIQUANTITA),
            typeof(SIAGAMMA), typeof(SIAGRUBtoB), typeof(SIALISCAU), typeof(SIAMD1), typeof(SIAMD2), typeof(SIAMD3), typeof(SIANOVITA), typeof(SIAPRETES), typeof(SIASTRA), typeof(SIAVART),
            typeof(SOTTOREPARTI), typeof(STORICO) };

        /// <summary>
        /// These space-separated names become extra text columns of PARAMETRI, each defaulting to
        /// ''. A name that is already a PARAMETRI column makes its ALTER fail, and Wait then
        /// throws.
        /// </summary>
        const string ColonneParametri = "ABILITA_ANNULLA_DOC ABILITA_CAR ABILITA_CICLO_VENDITA ABILITA_INVENTARIO ABILITA_LOTTI ABILITA_RESO_CLIENTI ABILITA_RESO_MAG " +
            "ABILITA_TENTATA_VENDITA ABILITA_XE ALFABETICO2 BLOCCAGIAC BLOCCA_GIAC BLOCCA_LA_GIACENZA CAMBIATIPOCLIENTE CAMBIATIPOPAGAMENTO CONTROLLAIMPORTOMASSINO " +
            "ClienteAllaRegistrazione FLAG4 ImmaginiGrandi MARGINERAFFRONTO OCap OCodiceFiscale OEMAIL OIndirizzo OLocalita OPiva OProvincia ORagioneSociale1 OTELEFONO PASSWORD " +
            "PREVENDITADIRETTA Posta_Use_SSL RICHIEDI_COLLI RICHIEDI_KM RepartiDecrescente SCEGLIORDINETRASM SCEGLIORDINITRASM STAMPA_CODICE STAMPA_SALDO_CLIENTE " +
            "StampaOrdPersonalizzata VerificaCF VerificaPiva";

        public Task Inizializza(string sdirapplication)
        {
            // The file lives directly in the folder passed in, which App takes from
            // DirApplication.
            DBFile = Path.Combine(sdirapplication, "LanlenorFieldDb.sql");
            // This is checked before the connection is used, because with the Create flag the
            // connection makes the file itself.
            bool nuovo = !File.Exists(DBFile);
            // ReadWrite with Create opens the file or creates it. FullMutex serializes use of the
            // single connection across threads. The third argument turns off ticks, so dates are
            // stored as text in this format, to the second.
            _database = new SQLiteAsyncConnection(new SQLiteConnectionString(DBFile, SQLiteOpenFlags.ReadWrite | SQLiteOpenFlags.Create | SQLiteOpenFlags.FullMutex, false, dateTimeStringFormat: "yyyy-MM-dd HH:mm:ss"));
            if (nuovo)
            {
                foreach (Type t in Tabelle)
                    _database.ExecuteAsync(Crea_Tabella(_database.GetMappingAsync(t).Result)).Wait();
                // These run after the loop, so the PARAMETRI table already exists when it is
                // altered.
                foreach (string c in ColonneParametri.Split(' '))
                    _database.ExecuteAsync("ALTER TABLE PARAMETRI ADD " + c + " varchar default ''").Wait();
                // This table is written as raw SQL because no mapped type describes it: Tipo is
                // text and valore an integer.
                _database.ExecuteAsync("CREATE TABLE NumeratoreAgenti(Tipo varchar default '', valore integer default 0)").Wait();
                // Gives PARAMETRI its first row, with every column at its default ('' or 0) and
                // date columns NULL.
                _database.ExecuteAsync("INSERT INTO PARAMETRI DEFAULT VALUES").Wait();
            }
            // Runs on every start, whether the file is new or not.
            Allinea_DB();
            // All the work above is done synchronously, so the returned task is already complete
            // when the caller gets it.
            return Task.CompletedTask;
        }

        static string Crea_Tabella(TableMapping map)
        {
            // Keys are the properties marked with [PrimaryKey], inherited attributes included,
            // rather than the mapping's own key flag.
            var chiavi = map.Columns.Where(c => map.MappedType.GetProperty(c.PropertyName).IsDefined(typeof(PrimaryKeyAttribute), true)).ToList();
            // Each column is written as its quoted name, sqlite-net's SQL type (dates as text, not
            // ticks) and then a default: '' for strings, none for DateTime and 0 for every other
            // type. A lone autoincrement key gets an inline primary key clause instead of a
            // default.
            var colonne = map.Columns.Select(c =>
                "\"" + c.Name + "\" " + Orm.SqlType(c, false, true)
                + (chiavi.Count == 1 && c.IsAutoInc && chiavi[0] == c ? " primary key autoincrement"
                : c.ColumnType == typeof(string) ? " default ''" : c.ColumnType == typeof(DateTime) ? "" : " default 0"));
            // Any other set of keys becomes a table constraint: keys A and B give primary
            // key("A","B"). A lone key without autoincrement keeps its default and gets this
            // constraint. With two keys where one is autoincrement, the autoincrement is not
            // declared.
            if (chiavi.Count > 0 && !(chiavi.Count == 1 && chiavi[0].IsAutoInc))
                colonne = colonne.Append("primary key(" + string.Join(",", chiavi.Select(c => "\"" + c.Name + "\"")) + ")");
            // GIRICONSEGNA, for example, becomes CREATE TABLE "GIRICONSEGNA"("Cliente" varchar
            // default '', …, "Giorno" integer default 0, …).
            return "CREATE TABLE \"" + map.TableName + "\"(" + string.Join(", ", colonne) + ")";
        }
    }
}
