/*
 * Converts parameter update statements, received one SQL text line at a time, into statements for
 * the local SQLite PARAMETRI and terminaltentata tables, and runs them on the shared _database
 * connection. f_Update_Parametri tests the upper-cased line against a long if/else chain of column
 * keywords, and the first keyword that matches decides what happens. Some lines pass through
 * unchanged, some get renamed columns, some have their flag normalised to a fixed literal, and
 * document-counter lines gain a WHERE guard. Unless the branch set the local d flag, the table
 * name TERMINAL is then rewritten to PARAMETRI before the statement runs. The FORZAFUORIFIDO field
 * carries state between calls, so a FORZAFUORIFIDO line has to be processed before a
 * SBLOCCOFUORIFIDO line for it to affect the combined value.
 */
using SQLite;
using System;
using System.IO.Compression;
using System.Net;
using System.Net.Mail;
using System.Net.Sockets;
using System.Security.Cryptography;

using static System.Net.WebRequestMethods;

namespace FieldCustomer.General
{
    public partial class Cl_Database
    {   
        /// <summary>
        /// Shared across calls on the same Cl_Database instance. It stays "" until a FORZAFUORIFIDO
        /// line is seen, and after that holds "1" or "0". It is only read later, when a
        /// SBLOCCOFUORIFIDO line arrives, to work out the combined SbloccoFuoriFido code.
        /// </summary>
        string FORZAFUORIFIDO = "";
        /// <summary>
        /// Builds at most one statement cc from the input line ss and executes it, with no return
        /// value. If no branch matches, cc stays empty and nothing is sent to the database.
        /// Failures while executing are caught inside, so a bad line does not stop the caller from
        /// feeding the following lines.
        /// </summary>
        private void f_Update_Parametri(string ss)
        { string NumDoc;
          // Local to this call, unlike FORZAFUORIFIDO, so it is rebuilt from each SBLOCCOFUORIFIDO
          // line and is not remembered afterwards.
          string SBLOCCOFUORIFIDO = "";
          // Stays "" when no keyword matches. The check before execution relies on this empty
          // value to skip the database call.
          string cc = "";

          // When true, the TERMINAL/TERMINALTENTATA to PARAMETRI table rewrite near the end is
          // skipped. Branches that target terminaltentata, or that pass counters, passwords, ports
          // or logo names through, set it so those statements keep the table they name.
          bool d = false;

          // The chain is tested from top to bottom on the upper-cased line, and the first
          // substring hit wins. A keyword that is contained in a longer one needs either an
          // exclusion guard or an earlier position in the chain, otherwise the wrong branch takes
          // the line. In this branch the GIORNICONSEGNA line is passed through verbatim.
          if (ss.ToUpper().IndexOf("GIORNICONSEGNA") >= 0)
          { cc = ss;
          }
                else
                if (ss.ToUpper().IndexOf("FORZAFUORIFIDO") >= 0)
          {
              // Here no statement is built, since cc stays "". The line only records the setting
              // in the FORZAFUORIFIDO field for a later SBLOCCOFUORIFIDO line to use.
              FORZAFUORIFIDO = "1";
              // The test looks for a 0 character anywhere in the line, not only in the value part.
              // So "update TERMINAL set FORZAFUORIFIDO = '0'" gives "0", and "... = '1'" gives
              // "1".
              if (ss.IndexOf("0") >= 0)
              {
                  FORZAFUORIFIDO = "0";
              }
          }
          else
          if (ss.ToUpper().IndexOf("NASCONDIGIAC") >= 0)
          { cc = "UPDATE PARAMETRI SET NASCONDIGIAC='N'";
              // The match needs the exact upper-case text NASCONDIGIAC='S' with no spaces around
              // the equals sign. A line such as "NASCONDIGIAC = 'S'" does not contain that text,
              // so it falls to the 'N' default.
              if (ss.ToUpper().Trim().IndexOf("NASCONDIGIAC='S'") >= 0)
              { cc = "UPDATE PARAMETRI SET NASCONDIGIAC='S'"; }
          }
                    else
                    if (ss.ToUpper().IndexOf("GAPAR") >= 0)
          { cc = "UPDATE PARAMETRI SET Sco8='N'";
              // The GAPAR value is written to the Sco8 column. The test needs exactly one space on
              // each side of the equals sign, and any other spacing gives 'N'.
              if (ss.ToUpper().Trim().IndexOf("GAPAR = 'S'") >= 0)
              { cc = "UPDATE PARAMETRI SET Sco8='S'"; }
          }
                    else
                    if (ss.ToUpper().IndexOf("GIORNI_SBLOCCO") >= 0)
          { cc = ss; }
          else
          if (ss.ToUpper().IndexOf("STAMPAORDINE") >= 0)
          { cc = ss; }
          else
                    if (ss.ToUpper().IndexOf("SBLOCCOFUORIFIDO") >= 0)
          {
              // Any 1 character in the line turns the local value into "1"; otherwise it is "0".
              SBLOCCOFUORIFIDO = "0";
              if (ss.IndexOf("1") >= 0)
              {
                  SBLOCCOFUORIFIDO = "1";
              }

              // This is the fallback code '0'. It is kept when the combination of FORZAFUORIFIDO
              // and SBLOCCOFUORIFIDO matches none of the branches below, for example when the
              // field is still "" because no FORZAFUORIFIDO line came first, or when both are "1".
              cc = "update parametri set SbloccoFuoriFido ='0' ";
              // The stored code combines the two flags. Force 0 with unlock 0 gives '0', force 1
              // with unlock 0 gives '1', and force 0 with unlock 1 gives '2'. For example, a
              // FORZAFUORIFIDO = '0' line followed by SBLOCCOFUORIFIDO = '1' writes
              // SbloccoFuoriFido = '2'.
              if (FORZAFUORIFIDO == "0" && SBLOCCOFUORIFIDO == "0")
              {
                  cc = "update parametri set SbloccoFuoriFido ='0' ";
              }
              else
              if (FORZAFUORIFIDO == "1" && SBLOCCOFUORIFIDO == "0")
              {
                  cc = "update parametri set SbloccoFuoriFido ='1' ";
              }
              else
              if (FORZAFUORIFIDO == "0" && SBLOCCOFUORIFIDO == "1")
              {
                  cc = "update parametri set SbloccoFuoriFido ='2' ";
              }
              else
              if (FORZAFUORIFIDO == "0" && SBLOCCOFUORIFIDO == "2")
              {
                  cc = "update parametri set SbloccoFuoriFido ='3' ";
              }
          }
          else
                    if (ss.ToUpper().IndexOf("FLAG10 = '1'") >= 0)
          {
              // The FLAG10 tests need the exact text FLAG10 = '1' or FLAG10 = '0' with single
              // spaces. A line with any other spacing matches neither and produces no statement.
              // The value is stored as Azzera_Sconti_SeOmaggi.
              cc = "update parametri set Azzera_Sconti_SeOmaggi = '1'";
          }
          else
          if (ss.ToUpper().IndexOf("FLAG10 = '0'") >= 0)
          {
              cc = "update parametri set Azzera_Sconti_SeOmaggi = '0'";
          }
          else
          if (ss.ToUpper().IndexOf("GIORNISTORICOORDINI") >= 0)
          { cc = ss; }
          else
          if (ss.ToUpper().IndexOf("ABBUONO") >= 0 && ss.ToUpper().IndexOf("MAX_PERC_ABBUONO") < 0)
          { cc = ss; }
          else
          if (ss.ToUpper().IndexOf("SOLO_UN_LIVELLO") >= 0)
          { cc = ss; }
          else
          if (ss.ToUpper().IndexOf("VISUALIZZA_CODICE_ARTICOLO") >= 0)
          { cc = ss; }
          else
          if (ss.ToUpper().IndexOf("VISUALIZZA_GIACENZA_IN_GRIGLIA") >= 0)
          { cc = ss; }
          else
          if (ss.ToUpper().IndexOf("SOCIETA") >= 0)
          { cc = ss; }
          else
          if (ss.ToUpper().IndexOf("ESCLUDILISTINO") >= 0)
          { cc = ss.ToUpper().Replace("ESCLUDILISTINO", "ESCLUDI_LISTINO"); }
          else
          if (ss.ToUpper().IndexOf("QTADEFAULT") >= 0)
          { cc = ss; }
          else
          if (ss.ToUpper().IndexOf("SPOSTA_LIVELLO") >= 0)
          { cc = ss; }
          else
          if (ss.ToUpper().IndexOf("RECUPERA_STORICO") >= 0)
          { cc = ss; }
          else
          if (ss.ToUpper().IndexOf("GIORNISTORICOORDINI") >= 0)
          { cc = ss; }
          else
          if (ss.ToUpper().IndexOf("VISUALIZZAREPARTO") >= 0)
          { cc = ss; }
          else
          if (ss.ToUpper().IndexOf("ARTCANVASS") >= 0)
          { cc = ss; }
          else
          if (ss.ToUpper().IndexOf("GIORNISTORICOINCASSI") >= 0)
          { cc = ss; }
          else
                    if (ss.ToUpper().IndexOf("GIORNIAPERTURAPARTITA") >= 0)
          { cc = ss; }
          else
          if (ss.ToUpper().IndexOf("RIVALSAOMAGGI") >= 0)
          { cc = ss; }
          else
                    if (ss.ToUpper().IndexOf("CAMBIOPREZZI") >= 0)
          { cc = ss; }
          else
          if (ss.ToUpper().IndexOf("CAMBIOSCONTI") >= 0)
          { cc = ss; }
          else
          if (ss.ToUpper().IndexOf("SCONTIOMAGGI") >= 0)
          { cc = ss; }
          else
          if (ss.ToUpper().IndexOf("ILPRMINIMO") >= 0)
          { cc = ss; }
          else
          if (ss.ToUpper().IndexOf("ALFABETICO2") >= 0)
          { cc = ss; }
          else
          if (ss.ToUpper().IndexOf("ORDINARIGHE") >= 0)
          { cc = ss; }
          else
          if (ss.ToUpper().IndexOf("MAXORDINI") >= 0)
          { cc = ss; }
          else
          if (ss.ToUpper().IndexOf("TERMINALE_FITTIZIO") >= 0 && ss.ToUpper().IndexOf("CODICE_TERMINALE_FITTIZIO") < 0)
          { cc = ss; }
          else
          if (ss.ToUpper().IndexOf("CODICE_CLIENTE") >= 0)
          { cc = ss; }
          else
          if (ss.ToUpper().IndexOf("FLAG7") >= 0)
          { cc = ss.Replace("FLAG7", "PREZZOPEZZO"); }
          else
          if (ss.ToUpper().IndexOf("CODICE_TERMINALE_FITTIZIO") >= 0)
          { cc = ss; }
          else
          if (ss.ToUpper().IndexOf("NOBORSELLINO") >= 0)
          { cc = ss; }
          else
          if (ss.ToUpper().IndexOf("EXTRABUDGET") >= 0)
          { cc = ss; }
          else
                    if (ss.ToUpper().IndexOf("FUORIFIDOBORS") >= 0)
          { cc = ss; }
          else
          if (ss.ToUpper().IndexOf("BLOCCABUDGET") >= 0)
          { cc = "update TERMINAL SET bloccabudget='0'";
              // The default statement names TERMINAL with a trailing space, so the table rewrite
              // near the end turns it into PARAMETRI. For an 'S' value, the quoted 'S' is replaced
              // by an unquoted 1. For example, "update TERMINAL set BLOCCABUDGET = 'S'" becomes
              // "update TERMINAL set BLOCCABUDGET = 1" and later "update PARAMETRI set
              // BLOCCABUDGET = 1".
              if (ss.ToString().IndexOf("'S'") >= 0)
              { cc = ss.Replace("'S'", "1"); }
          }
                    else
                    if (ss.ToUpper().IndexOf("BORSCAPOAREA") >= 0)
          { cc = ss; }
          else
          if (ss.ToUpper().IndexOf("BORSELLINOMERCE") >= 0)
          { cc = ss;
              // Both 'S' and '1' are normalised to '1', and any other value becomes '0'. A lower
              // branch that also tests BLOCCABUDGET does not receive those lines, because the
              // earlier BLOCCABUDGET test takes them first.
              if (ss.IndexOf("'S'") >= 0 || ss.IndexOf("'1'") >= 0)
              { cc = "update parametri SET BORSELLINOMERCE ='1'"; }
              else
              { cc = "update parametri SET BORSELLINOMERCE ='0'"; }
          }
                    else
                    if (ss.ToUpper().IndexOf("BLOCCABUDGET") >= 0)
          { cc = ss;
              if (ss.IndexOf("'S'") >= 0 || ss.IndexOf("'1'") >= 0)
              { cc = "update parametri SET BLOCCABUDGET ='1'"; }
              else
              { cc = "update parametri SET BLOCCABUDGET ='0'"; }
          }
          else
          if (ss.ToUpper().IndexOf("PREZZIMOVIMENTATO") >= 0)
          { cc = ss; }
          else
                    if (ss.ToUpper().IndexOf("SCONTIMOVIMENTATO") >= 0)
          { cc = ss; }
          else
          if (ss.ToUpper().IndexOf("DISTINTAOBBL") >= 0)
          { cc = ss;
              // Same normalisation: 'S' or '1' gives '1', and everything else gives '0'.
              if (ss.IndexOf("'S'") >= 0 || ss.IndexOf("'1'") >= 0)
              { cc = "update parametri SET DISTINTAOBBL ='1'"; }
              else
              { cc = "update parametri SET DISTINTAOBBL ='0'"; }
          }
                else
                    if (ss.ToUpper().IndexOf("SCO1") >= 0 && ss.ToUpper().IndexOf("PERCSCO1") < 0)
          {
              // The flag is stored inverted. 'S' in the incoming line writes Sco1='N', and any
              // other value writes 'S'. The PERCSCO1 guard leaves percentage lines for their own
              // pass-through branch further down.
              if (ss.IndexOf("'S'") >= 0)
              { cc = "update parametri set Sco1='N'"; }
              else
              { cc = "update parametri set Sco1='S'"; }
          }
          else
                    if (ss.ToUpper().IndexOf("SCO2") >= 0 && ss.ToUpper().IndexOf("PERCSCO2") < 0)
          {
              // Inverted like Sco1. The guard keeps PERCSCO2 lines out of this branch.
              if (ss.IndexOf("'S'") >= 0)
              { cc = "update parametri set Sco2='N'"; }
              else
              { cc = "update parametri set Sco2='S'"; }
          }
          else
                    if (ss.ToUpper().IndexOf("SCO3") >= 0 && ss.ToUpper().IndexOf("PERCSCO3") < 0)
          {
              // Inverted like Sco1. The guard keeps PERCSCO3 lines out of this branch.
              if (ss.IndexOf("'S'") >= 0)
              { cc = "update parametri set Sco3='N'"; }
              else
              { cc = "update parametri set Sco3='S'"; }
          }
          else
                    if (ss.ToUpper().IndexOf("SCO4") >= 0 && ss.ToUpper().IndexOf("PERCSCO4") < 0)
          {
              // Inverted like Sco1. The guard keeps PERCSCO4 lines out of this branch.
              if (ss.IndexOf("'S'") >= 0)
              { cc = "update parametri set Sco4='N'"; }
              else
              { cc = "update parametri set Sco4='S'"; }
          }
          else
          if (ss.ToUpper().IndexOf("PERCSCO1") >= 0)
          { cc = ss; }
          else
          if (ss.ToUpper().IndexOf("PERCSCO2") >= 0)
          { cc = ss; }
          else
          if (ss.ToUpper().IndexOf("PERCSCO3") >= 0)
          { cc = ss; }
          else
          if (ss.ToUpper().IndexOf("PERCSCO4") >= 0)
          { cc = ss; }
          else
                    if (ss.ToUpper().IndexOf("CAMBIALISTINO") >= 0)
          { cc = ss; }
          else
          if (ss.ToUpper().IndexOf("ABFLAG2") >= 0)
          {
              // ABFLAG2 is also stored inverted as FatturatoCorrispettivo. A quoted '0' gives '1',
              // and anything else gives '0'.
              if (ss.IndexOf("'0'") >= 0)
              { cc = "update parametri set FatturatoCorrispettivo='1'"; }
              else
              { cc = "update parametri set FatturatoCorrispettivo='0'"; }
          }
          else
          if (ss.ToUpper().IndexOf("FLAG8") >= 0)
          {
              // FLAG8 maps to ModificaUV. Only a quoted '1' enables it; every other value writes
              // '0'.
              if (ss.IndexOf("'1'") >= 0)
              { cc = "update parametri set ModificaUV='1'"; }
              else
              { cc = "update parametri set ModificaUV='0'"; }
          }
          else
          if (ss.ToUpper().IndexOf("DAMARGINE2") >= 0)
          {
              // The digits are tested in the order 0, 1, 2, 3 anywhere in the line. The keyword
              // DAMARGINE2 itself contains a 2, so once 0 and 1 are absent the result is
              // Tipo_Nota=2 unless a 3 appears. For example, "DAMARGINE2 = 3" gives 3, and
              // "DAMARGINE2 = 1" gives 1.
              if (ss.IndexOf("0") >= 0)
              { cc = "update parametri set Tipo_Nota=0"; }
              else
              {
                  if (ss.IndexOf("1") >= 0)
                  { cc = "update parametri set Tipo_Nota=1"; }
                  else
                  {
                      if (ss.IndexOf("2") >= 0 && ss.IndexOf("3") < 0)
                      { cc = "update parametri set Tipo_Nota=2"; }
                      else
                      {
                          if (ss.IndexOf("3") >= 0)
                          { cc = "update parametri set Tipo_Nota=3"; }
                      }
                  }
              }
          }
          else
          if (ss.ToUpper().IndexOf("VISCOSTO_PREGIS") >= 0 && ss.ToUpper().IndexOf("VISCOSTO_PREGIS_RIGA") < 0)
          {
              // The total-cost flag excludes the _RIGA keyword, so row-level lines fall through to
              // their own branch below. 'S' writes '1', and anything else writes '0'.
              if (ss.IndexOf("'S'") >= 0)
              { cc = "update parametri set Visualizza_Costo_Totale='1'"; }
              else
              { cc = "update parametri set Visualizza_Costo_Totale='0'"; }
          }
          else
          if (ss.ToUpper().IndexOf("VISMARGINE_PREGIS") >= 0 && ss.ToUpper().IndexOf("VISMARGINE_PREGIS_RIGA") < 0)
          {
              // The total-margin flag uses the same _RIGA exclusion, so the row-level keyword is
              // handled separately. 'S' writes '1', and anything else writes '0'.
              if (ss.IndexOf("'S'") >= 0)
              { cc = "update parametri set Visualizza_Margine_Totale='1'"; }
              else
              { cc = "update parametri set Visualizza_Margine_Totale='0'"; }
          }
          else
          if (ss.ToUpper().IndexOf("VISCOSTO_PREGIS_RIGA") >= 0)
          {
              // This row-level branch is reached only because the total branch above refused lines
              // that contain _RIGA.
              if (ss.IndexOf("'S'") >= 0)
              { cc = "update parametri set Visualizza_Costo='1'"; }
              else
              { cc = "update parametri set Visualizza_Costo='0'"; }
          }
          else
          if (ss.ToUpper().IndexOf("VISMARGINE_PREGIS_RIGA") >= 0)
          {
              // Row-level margin visibility: 'S' writes '1', and anything else writes '0'.
              if (ss.IndexOf("'S'") >= 0)
              { cc = "update parametri set Visualizza_Margine='1'"; }
              else
              { cc = "update parametri set Visualizza_Margine='0'"; }
          }
          else
          if (ss.ToUpper().IndexOf("DAMARGINE6") >= 0)
          {
              // Only a line containing the digit 2 produces a statement, which sets
              // SbloccoFuoriFido to '3'. Any other DAMARGINE6 value leaves cc empty, so the column
              // is not touched.
              if (ss.IndexOf("2") >= 0)
              { cc = "update parametri set SbloccoFuoriFido ='3' "; }
          }
          else
                    if (ss.ToUpper().IndexOf("VISCANVASS") >= 0)
          { cc = "update parametri set VISCANVASS='0'";
              // Only a quoted '1' enables VISCANVASS; any other value writes '0'.
              if (ss.IndexOf("'1'") >= 0)
              { cc = "update parametri set VISCANVASS='1'"; }
          }
          else
                    if (ss.ToUpper().IndexOf("SEGNALAZIONE_CANVASS") >= 0)
          { cc = "update parametri set SEGNALAZIONE_CANVASS='2'";
              // Three states. A quoted '1' gives '1', a quoted '2' gives '2', and anything else
              // gives '0'. The initial '2' assignment is always overwritten by one of these.
              if (ss.IndexOf("'1'") >= 0)
              { cc = "update parametri set SEGNALAZIONE_CANVASS='1'"; }
              else
              { if (ss.IndexOf("'2'") >= 0)
                  { cc = "update parametri set SEGNALAZIONE_CANVASS='2'"; }
                  else
                  { cc = "update parametri set SEGNALAZIONE_CANVASS='0'"; }
              }
          }
          else
                    if (ss.ToUpper().IndexOf("ABFLAG1") >= 0)
          { cc = "update parametri set ABFLAG1='0'";
              // Only a quoted '1' enables ABFLAG1; any other value writes '0'.
              if (ss.IndexOf("'1'") >= 0)
              { cc = "update parametri set ABFLAG1='1'"; }
          }
          else
                    if (ss.ToUpper().IndexOf("ALFABETICO2") >= 0)
          { cc = "update parametri set ALFABETICO2='N'";
              if (ss.IndexOf("'S'") >= 0)
              { cc = "update parametri set ALFABETICO2='S'"; }
          }
          else
                    if (ss.ToUpper().IndexOf("FLAG4") >= 0)
          { cc = "update parametri set BLOCCACLI='S'";
              // BLOCCACLI is stored inverted. Only the exact upper-case text "UPDATE TERMINAL SET
              // FLAG4 = '1'" or "= 'S'" gives 'N', and every other FLAG4 line gives 'S'.
              if ((ss.ToUpper().IndexOf("UPDATE TERMINAL SET FLAG4 = '1'") >= 0 || ss.ToUpper().IndexOf("UPDATE TERMINAL SET FLAG4 = 'S'") >= 0))
              { cc = "update parametri set BLOCCACLI='N'"; }
          }
          else
                    if (ss.ToUpper().IndexOf("MODPAGINTESTATA") >= 0)
          { cc = "update parametri set MODPAGINTESTATA='0'";
              // A common pattern from here on: the default is '0', and either a quoted 'S' or a
              // quoted '1' in the line turns it into '1'.
              if (ss.IndexOf("'S'") >= 0 || ss.IndexOf("'1'") >= 0)
              { cc = "update parametri set MODPAGINTESTATA='1'"; }
          }
          else
                    if (ss.ToUpper().IndexOf("DUPLICAORDINE") >= 0)
          { cc = "update parametri set DuplicaOrdine='0'";
              // Same pattern for DuplicaOrdine: 'S' or '1' gives '1', otherwise '0'.
              if (ss.IndexOf("'S'") >= 0 || ss.IndexOf("'1'") >= 0)
              { cc = "update parametri set DuplicaOrdine='1'"; }
          }
          else
                    if (
                    ss.ToUpper().IndexOf("IMPORTOMINIMO") >= 0 &&
                    ss.ToUpper().IndexOf("SEGNALASEIMPORTOMINIMO") < 0 &&
                    ss.ToUpper().IndexOf("CONTROLLAIMPORTOMINIMO") < 0
                    )
          { cc = ss.Replace("TERMINAL", "PARAMETRI"); }
          else
                    if (
                        ss.ToUpper().IndexOf("IMPORTOMASSIMO") >= 0 &&
                        ss.ToUpper().IndexOf("SEGNALASEIMPORTOMASSIMO") < 0 &&
                        ss.ToUpper().IndexOf("CONTROLLAIMPORTOMASSIMO") < 0
                        )
          { cc = ss.Replace("TERMINAL", "PARAMETRI"); }
          else
                    if (ss.ToUpper().IndexOf("SEGNALASEIMPORTOMINIMO") >= 0)
          { cc = "update parametri set SEGNALASEIMPORTOMINIMO='0'";
              // The IMPORTOMINIMO and IMPORTOMASSIMO pass-through branches above exclude the
              // SEGNALASE and CONTROLLA names, which is why those lines reach these flag branches.
              // Their Replace of TERMINAL is case-sensitive, so only the upper-case spelling is
              // changed.
              if (ss.IndexOf("'S'") >= 0 || ss.IndexOf("'1'") >= 0)
              { cc = "update parametri set SEGNALASEIMPORTOMINIMO='1'"; }
          }
          else
                    if (ss.ToUpper().IndexOf("SEGNALASEIMPORTOMASSIMO") >= 0)
          { cc = "update parametri set SEGNALASEIMPORTOMASSIMO='0'";
              // 'S' or '1' gives '1', otherwise '0'.
              if (ss.IndexOf("'S'") >= 0 || ss.IndexOf("'1'") >= 0)
              { cc = "update parametri set SEGNALASEIMPORTOMASSIMO='1'"; }
          }
          else
                    if (ss.ToUpper().IndexOf("CONTROLLAIMPORTOMINIMO") >= 0)
          { cc = "update parametri set ControllaImportoMinimo='0'";
              // 'S' or '1' gives '1', otherwise '0'.
              if (ss.IndexOf("'S'") >= 0 || ss.IndexOf("'1'") >= 0)
              { cc = "update parametri set ControllaImportoMinimo='1'"; }
          }
          else
                    if (ss.ToUpper().IndexOf("CONTROLLAIMPORTOMASSIMO") >= 0)
          { cc = "update parametri set CONTROLLAIMPORTOMASSINO='0'";
              // 'S' or '1' gives '1', otherwise '0'. The statement writes the column spelled
              // CONTROLLAIMPORTOMASSINO.
              if (ss.IndexOf("'S'") >= 0 || ss.IndexOf("'1'") >= 0)
              { cc = "update parametri set CONTROLLAIMPORTOMASSINO='1'"; }
          }
          else
                    if (ss.ToUpper().IndexOf("IMMAGINIGRANDI") >= 0)
          { cc = "update parametri set ImmaginiGrandi='0'";
              // 'S' or '1' gives '1', otherwise '0'.
              if (ss.IndexOf("'S'") >= 0 || ss.IndexOf("'1'") >= 0)
              { cc = "update parametri set ImmaginiGrandi='1'"; }
          }
          else
          if (ss.ToUpper().IndexOf("FLAG3") >= 0 && ss.ToUpper().IndexOf("ABFLAG3") < 0)
          { cc = "update parametri set RepartiDecrescente='0'";
              // The ABFLAG3 exclusion stops that keyword, which contains FLAG3, from landing here.
              // FLAG3 is stored as RepartiDecrescente.
              if (ss.IndexOf("'S'") >= 0 || ss.IndexOf("'1'") >= 0)
              { cc = "update parametri set RepartiDecrescente='1'"; }
          }
          else
                    if (ss.ToUpper().IndexOf("STAMPAORDPERSON") >= 0)
          { cc = "update parametri set StampaOrdPersonalizzata='0'";
              // 'S' or '1' gives '1', otherwise '0'.
              if (ss.IndexOf("'S'") >= 0 || ss.IndexOf("'1'") >= 0)
              { cc = "update parametri set StampaOrdPersonalizzata='1'"; }
          }
          else
                    if (ss.ToUpper().IndexOf("MARGINESINISTRO") >= 0)
          { cc = ss.Replace("TERMINAL", "PARAMETRI"); }
          else
                    if (ss.ToUpper().IndexOf("MARGINEDESTRO") >= 0)
          { cc = ss.Replace("TERMINAL", "PARAMETRI"); }
          else
                    if (ss.ToUpper().IndexOf("ABFLAG5") >= 0)
          { cc = "update parametri set SeparaConsegne='0'";
              // ABFLAG5 is stored as SeparaConsegne, with the usual 'S' or '1' rule.
              if (ss.IndexOf("'S'") >= 0 || ss.IndexOf("'1'") >= 0)
              { cc = "update parametri set SeparaConsegne='1'"; }
          }
          else
                    if (ss.ToUpper().IndexOf("VISUALIZZATOTALI") >= 0)
          { cc = "update parametri set VisualizzaTotali='0'";
              // 'S' or '1' gives '1', otherwise '0'.
              if (ss.IndexOf("'S'") >= 0 || ss.IndexOf("'1'") >= 0)
              { cc = "update parametri set VisualizzaTotali='1'"; }
          }
          else
                    if (ss.ToUpper().IndexOf("CATALOGO") >= 0)
          { cc = "update parametri set AbilitaCatalogo='0'";
              // The flag is stored as AbilitaCatalogo, with the usual 'S' or '1' rule.
              if (ss.IndexOf("'S'") >= 0 || ss.IndexOf("'1'") >= 0)
              { cc = "update parametri set AbilitaCatalogo='1'"; }
          }
          else
                    if (ss.ToUpper().IndexOf("DAMARGINE1") >= 0)
          { cc = ss.Replace("DAMARGINE1", "LarghezzaImmagine").Replace("TERMINAL", "PARAMETRI"); }
          else
                    if (ss.ToUpper().IndexOf("DAMARGINE1") < 0 && ss.ToUpper().IndexOf("AMARGINE1") >= 0)
          { cc = ss.Replace("AMARGINE1", "AltezzaImmagine").Replace("TERMINAL", "PARAMETRI"); }
          else
                    if (ss.ToUpper().IndexOf("ORAGIONESOCIALE2") >= 0)
          { cc = "update parametri set ORagioneSociale1='0'";
              // ORAGIONESOCIALE2 is stored in the ORagioneSociale1 column, with the usual 'S' or
              // '1' rule.
              if (ss.IndexOf("'S'") >= 0 || ss.IndexOf("'1'") >= 0)
              { cc = "update parametri set ORagioneSociale1='1'"; }
          }
          else
                    if (ss.ToUpper().IndexOf("OINDIRIZZO") >= 0)
          { cc = "update parametri set OIndirizzo='0'";
              // 'S' or '1' gives '1', otherwise '0'.
              if (ss.IndexOf("'S'") >= 0 || ss.IndexOf("'1'") >= 0)
              { cc = "update parametri set OIndirizzo='1'"; }
          }
          else
                    if (ss.ToUpper().IndexOf("OLOCALITA") >= 0)
          { cc = "update parametri set OLocalita='0'";
              // 'S' or '1' gives '1', otherwise '0'.
              if (ss.IndexOf("'S'") >= 0 || ss.IndexOf("'1'") >= 0)
              { cc = "update parametri set OLocalita='1'"; }
          }
          else
                    if (ss.ToUpper().IndexOf("OPROV") >= 0)
          { cc = "update parametri set OProvincia='0'";
              // The match is on the prefix OPROV, and the value goes to OProvincia.
              if (ss.IndexOf("'S'") >= 0 || ss.IndexOf("'1'") >= 0)
              { cc = "update parametri set OProvincia='1'"; }
          }
          else
                    if (ss.ToUpper().IndexOf("OCAP") >= 0)
          { cc = "update parametri set OCap='0'";
              // 'S' or '1' gives '1', otherwise '0'.
              if (ss.IndexOf("'S'") >= 0 || ss.IndexOf("'1'") >= 0)
              { cc = "update parametri set OCap='1'"; }
          }
          else
                    if (ss.ToUpper().IndexOf("OPIVA") >= 0)
          { cc = "update parametri set OPiva='0'";
              // 'S' or '1' gives '1', otherwise '0'.
              if (ss.IndexOf("'S'") >= 0 || ss.IndexOf("'1'") >= 0)
              { cc = "update parametri set OPiva='1'"; }
          }
          else
                    if (ss.ToUpper().IndexOf("OCODICEFISCALE") >= 0)
          { cc = "update parametri set OCodiceFiscale='0'";
              // 'S' or '1' gives '1', otherwise '0'.
              if (ss.IndexOf("'S'") >= 0 || ss.IndexOf("'1'") >= 0)
              { cc = "update parametri set OCodiceFiscale='1'"; }
          }
          else
                    if (ss.ToUpper().IndexOf("OTELEFONO") >= 0)
          { cc = "update parametri set OTELEFONO='0'";
              // 'S' or '1' gives '1', otherwise '0'.
              if (ss.IndexOf("'S'") >= 0 || ss.IndexOf("'1'") >= 0)
              { cc = "update parametri set OTELEFONO='1'"; }
          }
          else
                    if (ss.ToUpper().IndexOf("OEMAIL") >= 0)
          { cc = "update parametri set OEMAIL='0'";
              // 'S' or '1' gives '1', otherwise '0'.
              if (ss.IndexOf("'S'") >= 0 || ss.IndexOf("'1'") >= 0)
              { cc = "update parametri set OEMAIL='1'"; }
          }
          else
                    if (ss.ToUpper().IndexOf("CAMBIATIPOPAGAMENTO") >= 0)
          { cc = "update parametri set CAMBIATIPOPAGAMENTO='0'";
              // 'S' or '1' gives '1', otherwise '0'.
              if (ss.IndexOf("'S'") >= 0 || ss.IndexOf("'1'") >= 0)
              { cc = "update parametri set CAMBIATIPOPAGAMENTO='1'"; }
          }
          else
                    if (ss.ToUpper().IndexOf("CAMBIATIPOCLIENTE") >= 0)
          { cc = "update parametri set CAMBIATIPOCLIENTE='0'";
              // 'S' or '1' gives '1', otherwise '0'.
              if (ss.IndexOf("'S'") >= 0 || ss.IndexOf("'1'") >= 0)
              { cc = "update parametri set CAMBIATIPOCLIENTE='1'"; }
          }
          else
                    if (ss.ToUpper().IndexOf("DAMARGINE3") >= 0)
          { cc = "update parametri set VerificaPiva='0'";
              // A quoted 'S' or the digit 2 anywhere in the line enables VerificaPiva. The keyword
              // DAMARGINE3 contains no 2, so the digit has to come from the value.
              if (ss.IndexOf("'S'") >= 0 || ss.IndexOf("2") >= 0)
              { cc = "update parametri set VerificaPiva='1'"; }
          }
          else
                    if (ss.ToUpper().IndexOf("DAMARGINE4") >= 0)
          { cc = "update parametri set VerificaCF='0'";
              // Same rule as VerificaPiva: 'S' or the digit 2 enables VerificaCF.
              if (ss.IndexOf("'S'") >= 0 || ss.IndexOf("2") >= 0)
              { cc = "update parametri set VerificaCF='1'"; }
          }
          else
                    if (ss.ToUpper().IndexOf("CLIENTEALLAFINE") >= 0)
          { cc = "update parametri set ClienteAllaRegistrazione='0'";
              // CLIENTEALLAFINE is stored as ClienteAllaRegistrazione, with the usual 'S' or '1'
              // rule.
              if (ss.IndexOf("'S'") >= 0 || ss.IndexOf("'1'") >= 0)
              { cc = "update parametri set ClienteAllaRegistrazione='1'"; }
          }
          else
                    if (ss.ToUpper().IndexOf("POSTA_LOCALNAME") >= 0 ||
                        ss.ToUpper().IndexOf("POSTA_POP3_HOST") >= 0 ||
                        ss.ToUpper().IndexOf("POSTA_POP3_PORT") >= 0 ||
                        ss.ToUpper().IndexOf("POSTA_POP3_USERID") >= 0 ||
                        ss.ToUpper().IndexOf("POSTA_POP3_PASSWORD") >= 0 ||
                        ss.ToUpper().IndexOf("POSTA_SMTP_HOST") >= 0 ||
                        ss.ToUpper().IndexOf("POSTA_SMTP_USERID") >= 0 ||
                        ss.ToUpper().IndexOf("POSTA_SMTP_PASSWORD") >= 0 ||
                        ss.ToUpper().IndexOf("GG_RANGE_SBLOCCO") >= 0 ||
                        ss.ToUpper().IndexOf("QUANTITA_MINIMA_CONSEGNA") >= 0 ||
                        ss.ToUpper().IndexOf("DATAMINIMA") >= 0 ||
                        ss.ToUpper().IndexOf("DATA_PROSSIMA_CONSEGNA") >= 0 ||
                        ss.ToUpper().IndexOf("ATTIVA_GESTIONE_POSTIT") >= 0 ||
                        ss.ToUpper().IndexOf("ATTIVA_GIRI_VISITA") >= 0 ||
                        ss.ToUpper().IndexOf("GESTIONE_ORDINI_WEB") >= 0 ||
                        ss.ToUpper().IndexOf("PASSWORD_PARAMETRI") >= 0 ||
                        ss.ToUpper().IndexOf("CLASSIFICAZIONE_OBBLIGATORIA") >= 0 ||
                        ss.ToUpper().IndexOf("GESTIONE_INCASSI") >= 0 ||
                        ss.ToUpper().IndexOf("BLOCCA_AGE_TRASMISSIONE") >= 0 ||
                        ss.ToUpper().IndexOf("GESTIONE_QUESTIONARI") >= 0 ||
                        ss.ToUpper().IndexOf("POSTA_SMTP_PORT") >= 0 ||
                        ss.ToUpper().IndexOf("GESTIONE_MAPS") >= 0)
          { if (((ss.ToUpper().IndexOf("SETTA_ORDINE") >= 0 && App.MyApplication.Cartaria) || (ss.ToUpper().IndexOf("SETTA_ORDINE") < 0)))
              { if (ss.ToUpper().IndexOf("SETTA_ORDINE") >= 0) { ss = ss.Replace("SETTA_ORDINE", "NUMERO_ORDINE"); }
              }
              // The line is passed through as it is, after the optional SETTA_ORDINE rename above.
              // That rename happens only when App.MyApplication.Cartaria is true; otherwise a
              // SETTA_ORDINE line keeps its name. Any TERMINAL table name is rewritten to
              // PARAMETRI near the end.
              cc = ss;
          }
          else
                    if (ss.ToUpper().IndexOf("POSTA_USE_SSL") >= 0)
          { cc = "update parametri set Posta_Use_SSL='0'";
              // 'S' or '1' gives '1', otherwise '0'.
              if (ss.IndexOf("'S'") >= 0 || ss.IndexOf("'1'") >= 0)
              { cc = "update parametri set Posta_Use_SSL='1'"; }
          }
          else
                    if (ss.ToUpper().IndexOf("DISTINTAOBBL") >= 0)
          { cc = "update parametri set DISTINTAOBBL='0'";
              if (ss.IndexOf("'S'") >= 0 || ss.IndexOf("'1'") >= 0)
              { cc = "update parametri set DISTINTAOBBL='1'"; }
          }
          else
                    if (ss.ToUpper().IndexOf("SCEGLIORDINITRASM") >= 0)
          { cc = "update parametri set SCEGLIORDINITRASM='0'";
              // 'S' or '1' gives '1', otherwise '0'.
              if (ss.IndexOf("'S'") >= 0 || ss.IndexOf("'1'") >= 0)
              { cc = "update parametri set SCEGLIORDINITRASM='1'"; }
          }
          else
                    if (ss.ToUpper().IndexOf("AMARGINE6") >= 0 && ss.ToUpper().IndexOf("DAMARGINE6") < 0)
          { cc = "update parametri set Blocca_Registrazione=0";
              // The value is written as an unquoted number. The digit 2 anywhere in the line gives
              // 2, and anything else gives 0. DAMARGINE6 is excluded so that its lines keep the
              // earlier SbloccoFuoriFido handling.
              if (ss.IndexOf("2") >= 0)
              { cc = "update parametri set Blocca_Registrazione=2"; }
          }
          else
                    if (ss.ToUpper().IndexOf("ATTIVAPREZZONETTO") >= 0)
          { cc = "update parametri set ATTIVAPREZZONETTO='N'";
              // Here the stored values are 'S' and 'N' rather than '1' and '0'. Only a quoted 'S'
              // enables the flag.
              if (ss.IndexOf("'S'") >= 0)
              { cc = "update parametri set ATTIVAPREZZONETTO='S'"; }
          }
          else
                    if (ss.ToUpper().IndexOf("PREZZOKG") >= 0)
          { cc = "update parametri set PREZZOKG='N'";
              // Only a quoted 'S' enables PREZZOKG; otherwise 'N'.
              if (ss.IndexOf("'S'") >= 0)
              { cc = "update parametri set PREZZOKG='S'"; }
          }
          else
                    if (ss.ToUpper().IndexOf("AGGIUNTA") >= 0)
          { cc = "update parametri set AGGIUNTAORDINE='N'";
              // The keyword match is on AGGIUNTA and the value goes to AGGIUNTAORDINE. 'S' or '1'
              // gives 'S', otherwise 'N'.
              if (ss.IndexOf("'S'") >= 0 || ss.IndexOf("'1'") >= 0)
              { cc = "update parametri set AGGIUNTAORDINE='S'"; }
          }
          else
                    if (ss.ToUpper().IndexOf("MARGINERAFFRONTO") >= 0)
          { cc = "update parametri set MARGINERAFFRONTO='N'";
              // Only a quoted 'S' enables MARGINERAFFRONTO; otherwise 'N'.
              if (ss.IndexOf("'S'") >= 0)
              { cc = "update parametri set MARGINERAFFRONTO='S'"; }
          }
          else
                    if (ss.ToUpper().IndexOf("SCEGLIORDINETRASM") >= 0)
          { cc = "update parametri set SCEGLIORDINETRASM='N'";
              // Only a quoted 'S' enables SCEGLIORDINETRASM; otherwise 'N'.
              if (ss.IndexOf("'S'") >= 0)
              { cc = "update parametri set SCEGLIORDINETRASM='S'"; }
          }
          else
          if (ss.ToUpper().IndexOf("ESCLUDI_SCONTOPAGAMENTO") >= 0
                    || ss.ToUpper().IndexOf("VISUALIZZA_TRE_LIVELLI") >= 0
                    || ss.ToUpper().IndexOf("INVIA_LOGO") >= 0
                    || ss.ToUpper().IndexOf("VISUALIZZA4RITIRI") >= 0
                    || ss.ToUpper().IndexOf("GESTIONEFIDO_PARTICOLARE") >= 0
                    || ss.ToUpper().IndexOf("CANCELLA_CORRISPETTIVO") >= 0
                    || ss.ToUpper().IndexOf("ABILITA_RESO") >= 0
                    || ss.ToUpper().IndexOf("CODICE_AZIENDA_TERMINALI") >= 0
                    || ss.ToUpper().IndexOf("GESTIONE_BLU") >= 0
                    || ss.ToUpper().IndexOf("DISABILITA_INVIO_PDF_INCASSI") >= 0
                    || ss.ToUpper().IndexOf("GIORNI_TOLLERANZA_FIDO") >= 0
                    || ss.ToUpper().IndexOf("ATTIVA_GESTIONE_CONTROLLO_FIDI") >= 0
                    || ss.ToUpper().IndexOf("DISPONIBILITA") >= 0
                    || ss.ToUpper().IndexOf("GESTIONE_LIMITI_CORRISPETTIVO") >= 0
                    || ss.ToUpper().IndexOf("MAX_CORRISPETTIVO") >= 0
                    || ss.ToUpper().IndexOf("MAGG_CANVASS") >= 0
                    || ss.ToUpper().IndexOf("ORA_MINIMA") >= 0
                    || ss.ToUpper().IndexOf("ABILITA_SCMERCE") >= 0
                    || ss.ToUpper().IndexOf("MAX_PERC_ABBUONO") >= 0
                    || ss.ToUpper().IndexOf("GESTIONE_ORDINI_WEB") >= 0
                    || ss.ToUpper().IndexOf("ARTICOLO_APRI_CANVASS") >= 0
                    || ss.ToUpper().IndexOf("SELEZIONA_ORDINI_TRASMISSIONE") >= 0
                    || ss.ToUpper().IndexOf("INDIRIZZO_WEB_SERVER") >= 0
                    || ss.ToUpper().IndexOf("GIORNI_COPIA_COMMISSIONE") >= 0
                    || ss.ToUpper().IndexOf("WEB_SRV_DISTINTE") >= 0
                    || ss.ToUpper().IndexOf("GESTIONE_DISTINTE") >= 0
                    || ss.ToUpper().IndexOf("GESTIONE_STRALCI") >= 0
                    || ss.ToUpper().IndexOf("QUESTIONARI_OBBLIGATORI") >= 0
                    || ss.ToUpper().IndexOf("ATTIVA_GPS_ORDINI") >= 0
                    || ss.ToUpper().IndexOf("NOMINATIVO") >= 0
                    || ss.ToUpper().IndexOf("ATTIVA_GPS_ORDINI") >= 0
                    || ss.ToUpper().IndexOf("CALCOLA_RESIDUO_PARTITE") >= 0
                    || ss.ToUpper().IndexOf("ATTIVA_RICONTABILIZZA") >= 0
                    || ss.ToUpper().IndexOf("SBLOCCACONPOST") >= 0
          || ss.ToUpper().IndexOf("ACCISAUV") >= 0
          || ss.ToUpper().IndexOf("LISTINODEFAULT") >= 0
          || ss.ToUpper().IndexOf("MARGINE_MASSIMO") >= 0
          || ss.ToUpper().IndexOf("MARGINE_MINIMO") >= 0
          || ss.ToUpper().IndexOf("COLORA_PAGAMENTI") >= 0
          || ss.ToUpper().IndexOf("PAGAMENTO_PERMESSO") >= 0
          || ss.ToUpper().IndexOf("MARGINE_PIU_TOTALE") >= 0
          || ss.ToUpper().IndexOf("DATA_DAL_MARGINE_PIU") >= 0
          || ss.ToUpper().IndexOf("DATA_AL_MARGINE_PIU") >= 0
          || ss.ToUpper().IndexOf("MARGINE_PIU_RIGA") >= 0
          || ss.ToUpper().IndexOf("GESTIONE_MARGINI") >= 0
          || ss.ToUpper().IndexOf("BLOCCA_SOTTO_MARGINE") >= 0
          || ss.ToUpper().IndexOf("MINNUMERO_RIGHE") >= 0
                    )
          { if (ss.ToUpper().IndexOf("ATTIVA_GPS_ORDINI") >= 0) { ss = ss.Replace("ATTIVA_GPS_ORDINI", "ATTIVA_GPS_ORDINE"); }
              // MAX_PERC_ABBUONO reaches this group only because the earlier ABBUONO branch
              // excludes it. It is renamed to MAX_PERCABBUONO. Both renames are case-sensitive and
              // only act on the upper-case spelling.
              if (ss.ToUpper().IndexOf("MAX_PERC_ABBUONO") >= 0) { ss = ss.Replace("MAX_PERC_ABBUONO", "MAX_PERCABBUONO"); }
              // Every other name in this group is passed through. The TERMINAL to PARAMETRI
              // rewrite still applies because d stays false.
              cc = ss;
          }
          else
                    if (ss.ToUpper().IndexOf("MARGINEMINIMO") >= 0)
          { cc = ss; }
          else
                    if (ss.ToUpper().IndexOf("ABILITA_TENTATA_VENDITA") >= 0)
          { d = true;
              // Setting d keeps this statement on terminaltentata instead of having it rewritten
              // to PARAMETRI. 'S' or '1' gives '1'.
              cc = "update terminaltentata set ABILITA_TENTATA_VENDITA='0'";
              if (ss.IndexOf("'S'") >= 0 || ss.IndexOf("'1'") >= 0)
              { cc = "update terminaltentata set ABILITA_TENTATA_VENDITA='1'"; }
          }
          else
          if (ss.ToUpper().IndexOf("ABILITA_CICLO_VENDITA") >= 0)
          { cc = "update terminaltentata set ABILITA_CICLO_VENDITA='0'";
              // 'S' or '1' gives '1', otherwise '0'.
              if (ss.IndexOf("'S'") >= 0 || ss.IndexOf("'1'") >= 0)
              { cc = "update terminaltentata set ABILITA_CICLO_VENDITA='1'"; }
              // Set after the statement is built, but to the same effect: the terminaltentata
              // table is left as written.
              d = true;
          }
                    else
                    if (ss.ToUpper().IndexOf("ABILITA_ANNULLA_DOC") >= 0)
          { cc = "update terminaltentata set ABILITA_ANNULLA_DOC='0'";
              // 'S' or '1' gives '1', otherwise '0'.
              if (ss.IndexOf("'S'") >= 0 || ss.IndexOf("'1'") >= 0)
              { cc = "update terminaltentata set ABILITA_ANNULLA_DOC='1'"; }
              // d keeps the statement on terminaltentata.
              d = true;
          }
                    else
                    if (ss.ToUpper().IndexOf("SEZIONALE_DDT") >= 0
                    || ss.ToUpper().IndexOf("SEZIONALE_FAT") >= 0
                    || ss.ToUpper().IndexOf("SEZIONALE_RESO_CLIENTE") >= 0
                    || ss.ToUpper().IndexOf("SEZIONALE_RESO_MAGAZZINO") >= 0
                    || ss.ToUpper().IndexOf("SEZIONALE_XE") >= 0
                    || ss.ToUpper().IndexOf("SEZIONALE_CAR") >= 0
                    || ss.ToUpper().IndexOf("SEZIONALE_FATDIFF") >= 0)
          { cc = ss; d = true; }
          else
                    if (ss.ToUpper().IndexOf("NUMERO_DDT") >= 0)
          { try
              { NumDoc = ss.Substring(ss.ToUpper().IndexOf("NUMERO_DDT") + 10, ss.Length - ss.ToUpper().IndexOf("NUMERO_DDT") - 10);
                  // The value is the text after the keyword, which is 10 characters long, with the
                  // equals sign removed and spaces trimmed. For example, "update terminaltentata
                  // set NUMERO_DDT = 125" leaves " = 125", which becomes "125".
                  NumDoc = NumDoc.Replace("=", "").Trim();
              }
              catch
              { NumDoc = "0"; }
              // d keeps the counter on the table named in the incoming line.
              d = true;
              // The WHERE guard only lets the stored counter rise. With a stored 130, "where
              // NUMERO_DDT < 125" matches no row and 130 is kept. With a stored 100 it is set to
              // 125.
              try
              { cc = ss + " where NUMERO_DDT < " + NumDoc.ToString(); }
              catch
              { }
          }
          else
                    if (ss.ToUpper().IndexOf("NUMERO_FAT") >= 0)
          { try
              { NumDoc = ss.Substring(ss.ToUpper().IndexOf("NUMERO_FAT") + 10, ss.Length - ss.ToUpper().IndexOf("NUMERO_FAT") - 10);
                  // Same extraction with the 10-character NUMERO_FAT keyword. The counter is then
                  // guarded so that it can only increase.
                  NumDoc = NumDoc.Replace("=", "").Trim();
              }
              catch
              { NumDoc = "0"; }
              d = true;
              try
              { cc = ss + " where NUMERO_FAT < " + NumDoc.ToString(); }
              catch
              { }
          }
          else
                    if (ss.ToUpper().IndexOf("NUMERO_RESO_CLIENTE") >= 0)
          { try
              { NumDoc = ss.Substring(ss.ToUpper().IndexOf("NUMERO_RESO_CLIENTE") + 19, ss.Length - ss.ToUpper().IndexOf("NUMERO_RESO_CLIENTE") - 19);
                  // The offset 19 is the length of NUMERO_RESO_CLIENTE. This branch comes before
                  // the NUMERO_RESO_MAG test, and the texts differ, so neither takes the other's
                  // lines.
                  NumDoc = NumDoc.Replace("=", "").Trim();
              }
              catch
              { NumDoc = "0"; }
              d = true;
              try
              { cc = ss + " where NUMERO_RESO_CLIENTE < " + NumDoc.ToString(); }
              catch
              { }
          }
          else
                    if (ss.ToUpper().IndexOf("NUMERO_RESO_MAG") >= 0)
          { try
              { NumDoc = ss.Substring(ss.ToUpper().IndexOf("NUMERO_RESO_MAG") + 15, ss.Length - ss.ToUpper().IndexOf("NUMERO_RESO_MAG") - 15);
                  // The offset 15 is the length of NUMERO_RESO_MAG. The same "only raise" WHERE
                  // guard is appended below.
                  NumDoc = NumDoc.Replace("=", "").Trim();
              }
              catch
              { NumDoc = "0"; }
              d = true;
              try
              { cc = ss + " where NUMERO_RESO_MAG < " + NumDoc.ToString(); }
              catch
              { NumDoc = "0"; }
          }
          else
                    if (ss.ToUpper().IndexOf("NUMERO_RESO_MAG") >= 0)
          { try
              { NumDoc = ss.Substring(ss.ToUpper().IndexOf("NUMERO_RESO_MAG") + 15, ss.Length - ss.ToUpper().IndexOf("NUMERO_RESO_MAG") - 15);
                  NumDoc = NumDoc.Replace("=", "").Trim();
              }
              catch
              { NumDoc = "0"; }
              d = true;
              try
              { cc = ss + " where NUMERO_RESO_MAG < " + NumDoc.ToString(); }
              catch
              { }
          }
          else
                    if (ss.ToUpper().IndexOf("NUMERO_XE") >= 0)
          { try
              { NumDoc = ss.Substring(ss.ToUpper().IndexOf("NUMERO_XE") + 9, ss.Length - ss.ToUpper().IndexOf("NUMERO_XE") - 9);
                  // The offset 9 is the length of NUMERO_XE. The value becomes the bound in the
                  // "only raise" WHERE clause.
                  NumDoc = NumDoc.Replace("=", "").Trim();
              }
              catch
              { NumDoc = "0"; }
              d = true;
              try
              { cc = ss + " where NUMERO_XE < " + NumDoc.ToString(); }
              catch
              { }
          }
          else
                    if (ss.ToUpper().IndexOf("NUMERO_CAR") >= 0)
          { try
              { NumDoc = ss.Substring(ss.ToUpper().IndexOf("NUMERO_CAR") + 10, ss.Length - ss.ToUpper().IndexOf("NUMERO_CAR") - 10);
              }
              catch
              { NumDoc = "0"; }
              // Here the cleanup runs outside the try, so a fallback "0" goes through Replace and
              // Trim unchanged.
              NumDoc = NumDoc.Replace("=", "").Trim();
              d = true;
              try
              { cc = ss + " where NUMERO_CAR < " + NumDoc.ToString(); }
              catch
              { }
          }
          else
                    if (ss.ToUpper().IndexOf("NUMEROFATDIFF") >= 0)
          { try
              { NumDoc = ss.Substring(ss.ToUpper().IndexOf("NUMEROFATDIFF") + 13, ss.Length - ss.ToUpper().IndexOf("NUMEROFATDIFF") - 13);
              }
              catch
              { NumDoc = "0"; }
              // The whole statement is upper-cased and the column renamed to NUMEROFATTDIFF in
              // both the SET and WHERE parts. For example, "update terminaltentata set
              // NumeroFatDiff = 40" becomes "UPDATE TERMINALTENTATA SET NUMEROFATTDIFF = 40 where
              // NUMEROFATTDIFF < 40".
              NumDoc = NumDoc.Replace("=", "").Trim();
              d = true;
              try
              { cc = (ss.ToUpper().Replace("NUMEROFATDIFF", "NUMEROFATTDIFF")) + " where NUMEROFATTDIFF < " + NumDoc.ToString(); }
              catch
              { }
          }
          else
                    if (ss.ToUpper().IndexOf("NUMERONC") >= 0)
          { try
              { NumDoc = ss.Substring(ss.ToUpper().IndexOf("NUMERONC") + 8, ss.Length - ss.ToUpper().IndexOf("NUMERONC") - 8);
                  // The offset 8 is the length of NUMERONC. The same "only raise" WHERE guard
                  // follows.
                  NumDoc = NumDoc.Replace("=", "").Trim();
              }
              catch
              { NumDoc = "0"; }
              d = true;
              try
              { cc = ss + " where NUMERONC < " + NumDoc.ToString(); }
              catch
              { }
          }
          else
                    if (ss.ToUpper().IndexOf("PASSWORD_RESO_MAG") >= 0 || ss.ToUpper().IndexOf("PASSWORD_INVENTARIO") >= 0)
          { d = true;
              // Password lines pass through verbatim, with d keeping whichever table they name.
              cc = ss;
          }
          else
                    if (ss.ToUpper().IndexOf("BLOCCAL_LA_GIACENZA") >= 0)
          { d = true;
              // This and the following terminaltentata flags share one pattern: d is set, the
              // default is '0', and a quoted 'S' or '1' gives '1'.
              cc = "update terminaltentata set BLOCCA_LA_GIACENZA='0'";
              if (ss.IndexOf("'S'") >= 0 || ss.IndexOf("'1'") >= 0)
              { cc = "update terminaltentata set BLOCCA_LA_GIACENZA='1'"; }
          }
          else
                    if (ss.ToUpper().IndexOf("BLOCCAGIAC") >= 0)
          { d = true;
              // 'S' or '1' gives '1', otherwise '0', kept on terminaltentata.
              cc = "update terminaltentata set BLOCCAGIAC='0'";
              if (ss.IndexOf("'S'") >= 0 || ss.IndexOf("'1'") >= 0)
              { cc = "update terminaltentata set BLOCCAGIAC='1'"; }
          }
          else
                    if (ss.ToUpper().IndexOf("ABILITA_RESO_CLIENTI") >= 0)
          { d = true;
              // 'S' or '1' gives '1', otherwise '0', kept on terminaltentata.
              cc = "update terminaltentata set ABILITA_RESO_CLIENTI='0'";
              if (ss.IndexOf("'S'") >= 0 || ss.IndexOf("'1'") >= 0)
              { cc = "update terminaltentata set ABILITA_RESO_CLIENTI='1'"; }
          }
          else
                    if (ss.ToUpper().IndexOf("ABILITA_RESO_MAG") >= 0)
          { d = true;
              // 'S' or '1' gives '1', otherwise '0', kept on terminaltentata.
              cc = "update terminaltentata set ABILITA_RESO_MAG='0'";
              if (ss.IndexOf("'S'") >= 0 || ss.IndexOf("'1'") >= 0)
              { cc = "update terminaltentata set ABILITA_RESO_MAG='1'"; }
          }
          else
                    if (ss.ToUpper().IndexOf("ABILITA_XE") >= 0)
          { d = true;
              // 'S' or '1' gives '1', otherwise '0', kept on terminaltentata.
              cc = "update terminaltentata set ABILITA_XE='0'";
              if (ss.IndexOf("'S'") >= 0 || ss.IndexOf("'1'") >= 0)
              { cc = "update terminaltentata set ABILITA_XE='1'"; }
          }
          else
                    if (ss.ToUpper().IndexOf("ABILITA_CAR") >= 0)
          { d = true;
              // 'S' or '1' gives '1', otherwise '0', kept on terminaltentata.
              cc = "update terminaltentata set ABILITA_CAR='0'";
              if (ss.IndexOf("'S'") >= 0 || ss.IndexOf("'1'") >= 0)
              { cc = "update terminaltentata set ABILITA_CAR='1'"; }
          }
          else
                    if (ss.ToUpper().IndexOf("ABILITA_LOTTI") >= 0)
          { d = true;
              // 'S' or '1' gives '1', otherwise '0', kept on terminaltentata.
              cc = "update terminaltentata set ABILITA_LOTTI='0'";
              if (ss.IndexOf("'S'") >= 0 || ss.IndexOf("'1'") >= 0)
              { cc = "update terminaltentata set ABILITA_LOTTI='1'"; }
          }
          else
                    if (ss.ToUpper().IndexOf("ABILITA_INVENTARIO") >= 0)
          { d = true;
              // 'S' or '1' gives '1', otherwise '0', kept on terminaltentata.
              cc = "update terminaltentata set ABILITA_INVENTARIO='0'";
              if (ss.IndexOf("'S'") >= 0 || ss.IndexOf("'1'") >= 0)
              { cc = "update terminaltentata set ABILITA_INVENTARIO='1'"; }
          }
          else
                    if (ss.ToUpper().IndexOf("RICHIEDI_KM") >= 0)
          { d = true;
              // 'S' or '1' gives '1', otherwise '0', kept on terminaltentata.
              cc = "update terminaltentata set RICHIEDI_KM='0'";
              if (ss.IndexOf("'S'") >= 0 || ss.IndexOf("'1'") >= 0)
              { cc = "update terminaltentata set RICHIEDI_KM='1'"; }
          }
          else
                    if (ss.ToUpper().IndexOf("STAMPA_CODICE") >= 0)
          { d = true;
              // 'S' or '1' gives '1', otherwise '0', kept on terminaltentata.
              cc = "update terminaltentata set STAMPA_CODICE='0'";
              if (ss.IndexOf("'S'") >= 0 || ss.IndexOf("'1'") >= 0)
              { cc = "update terminaltentata set STAMPA_CODICE='1'"; }
          }
          else
                    if (ss.ToUpper().IndexOf("STAMPA_SALDO_CLIENTE") >= 0)
          { d = true;
              // 'S' or '1' gives '1', otherwise '0', kept on terminaltentata.
              cc = "update terminaltentata set STAMPA_SALDO_CLIENTE='0'";
              if (ss.IndexOf("'S'") >= 0 || ss.IndexOf("'1'") >= 0)
              { cc = "update terminaltentata set STAMPA_SALDO_CLIENTE='1'"; }
          }
          else
                    if (ss.ToUpper().IndexOf("BLOCCA_GIAC") >= 0)
          { d = true;
              // 'S' or '1' gives '1', otherwise '0', kept on terminaltentata.
              cc = "update terminaltentata set BLOCCA_GIAC='0'";
              if (ss.IndexOf("'S'") >= 0 || ss.IndexOf("'1'") >= 0)
              { cc = "update terminaltentata set BLOCCA_GIAC='1'"; }
          }
          else
                    if (ss.ToUpper().IndexOf("RICHIEDI_COLLI") >= 0)
          { d = true;
              // 'S' or '1' gives '1', otherwise '0', kept on terminaltentata.
              cc = "update terminaltentata set RICHIEDI_COLLI='0'";
              if (ss.IndexOf("'S'") >= 0 || ss.IndexOf("'1'") >= 0)
              { cc = "update terminaltentata set RICHIEDI_COLLI='1'"; }
          }
          else
                    if (ss.ToUpper().IndexOf("PREVENDITADIRETTA") >= 0)
          { d = true;
              // 'S' or '1' gives '1', otherwise '0', kept on terminaltentata.
              cc = "update terminaltentata set PREVENDITADIRETTA = '0' ";
              if (ss.IndexOf("'S'") >= 0 || ss.IndexOf("'1'") >= 0)
              { cc = "update terminaltentata set PREVENDITADIRETTA ='1'"; }
          }
          else
                    if (ss.ToUpper().IndexOf("PORTACOM") >= 0
                    || ss.ToUpper().IndexOf("COPIE_STAMPA_DOC") >= 0
                    || ss.ToUpper().IndexOf("NOME_LOGO") >= 0)
          { cc = ss; d = true; }
          else
                    if (ss.ToUpper().IndexOf("NOMINATIVO") >= 0)
          { cc = SafeTrim(ss.Replace("NOMINATIVO", "NOME_AGENTE")); }
          else
                    if (ss.ToUpper().IndexOf("LISTINODEFAULT") >= 0)
          { cc = SafeTrim(ss.Replace("LISTINODEFAULT", "LISTINO_BASE")); }
          else
                    if (ss.ToUpper().IndexOf("UPDATE TERMINAL SET PASSWORD =") >= 0)
          { cc = ss; }

          // The statement is rebuilt from the raw input in upper case with the column renamed to
          // BLOCCAARTSOT. The upper case then lets the case-sensitive TERMINAL rewrite match. For
          // example, "update terminal set disponibilita = 1" becomes "UPDATE TERMINAL SET
          // BLOCCAARTSOT = 1" and then "UPDATE PARAMETRI SET BLOCCAARTSOT = 1".
          if (cc.ToUpper().IndexOf("DISPONIBILITA") >= 0) { cc = ss.ToUpper().Replace("DISPONIBILITA", "BLOCCAARTSOT"); }

          // When d is false, the table is moved to PARAMETRI. The presence check is done on the
          // upper-cased text, but Replace is case-sensitive, so only upper-case spellings change.
          // The trailing space in "TERMINAL " stops the rewrite from touching longer words such as
          // TERMINALE_FITTIZIO.
          if (!d) { if (cc.ToUpper().Trim().IndexOf("TERMINALTENTATA") >= 0) { cc = cc.Replace("TERMINALTENTATA", "PARAMETRI"); }
                    else { cc = cc.Replace("TERMINAL ", "PARAMETRI "); }
                  }
          // An empty cc means no branch matched, or the branch chose not to write anything, so no
          // database call is made.
          if (cc != "")
          { try
              {
                    // Statements that set DATA_DAL_MARGINE_PIU or DATA_AL_MARGINE_PIU are built
                    // but not sent to the database.
                    if (cc.ToUpper().IndexOf("DATA_DAL_MARGINE_PIU") < 0 && cc.ToUpper().IndexOf("DATA_AL_MARGINE_PIU") < 0)
                    {  
                        // The call blocks until the asynchronous execution finishes. If it fails,
                        // the exception surfaces from Wait and is caught below, and the method
                        // returns normally with that single statement not applied.
                        _database.ExecuteAsync(cc).Wait();
                    }
              }
              catch (Exception e1) { string s = e1.Message; }
          }
        }
    }
}
