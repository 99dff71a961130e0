/*
 * Converts one DataRow from the item master table into an ARTICOLI object. Database nulls become
 * empty strings or numeric defaults. Several fields are then reshaped or reused according to
 * configuration flags read from App.MyApplication. The flag blocks run in a fixed order, and a
 * later block can overwrite what an earlier one set, so moving a block changes the result. A
 * closing pass restores default unit labels and non-zero pack quantities. A small helper returns
 * the result of App.myDB.f_partinc by blocking on its task.
 */
namespace FieldCustomer.General
{
    using Rebex.Net;
    using System;
    using System.Data;
    public partial class Cl_TrasmissioneSQL : IDisposable
    {
        /// <summary>
        /// Every column read here must exist in the row's table, or the DataRow indexer throws.
        /// Conversion errors propagate to the caller, except inside the three try/catch blocks.
        /// Numeric text is parsed by Convert, which uses the current culture, so the decimal
        /// separator must match it.
        /// </summary>
        private static ARTICOLI F_record_Row_Articoli(DataRow dtrow)
        {
            var ART = new ARTICOLI();
            ART.Codice = dtrow["Codice"] == DBNull.Value ? "" : dtrow["Codice"].ToString().Trim();
            ART.Descrizione = dtrow["Descrizione"] == DBNull.Value ? "" : dtrow["Descrizione"].ToString().Trim();
            // The pack quantity is parsed as decimal and truncated toward zero, so "12.9" becomes
            // 12. A null value gives 1.
            ART.QConf = dtrow["QConf"] == DBNull.Value ? 1 : (int)decimal.Truncate(Convert.ToDecimal(dtrow["QConf"].ToString()));
            ART.CodSconto1 = dtrow["CodSconto1"] == DBNull.Value ? "" : dtrow["CodSconto1"].ToString().Trim();
            ART.CodSconto2 = dtrow["CodSconto2"] == DBNull.Value ? "" : dtrow["CodSconto2"].ToString().ToString().Trim();
            ART.CodPromo = dtrow["CodPromo"] == DBNull.Value ? "" : dtrow["CodPromo"].ToString().Trim();
            ART.Macroreparto = dtrow["Macroreparto"] == DBNull.Value ? "" : dtrow["Macroreparto"].ToString().Trim().Trim();
            ART.Reparto = dtrow["Reparto"] == DBNull.Value ? "" : dtrow["Reparto"].ToString().Trim().Trim();
            ART.Sottoreparto = dtrow["Sottoreparto"] == DBNull.Value ? "" : dtrow["Sottoreparto"].ToString().Trim().Trim();
            ART.BUS1 = "";
            ART.BUS2 = "";
            ART.BUS3 = "";
            ART.BUS4 = "";
            // Shifts the category hierarchy up one level. With Macroreparto "A1", Reparto "B2" and
            // Sottoreparto "C3", the result is "A1B2", "C3" and "". The Serra block further down
            // replaces these values again.
            if (App.MyApplication.MyParametry.Sposta_Livello)
            {
                ART.Macroreparto = ART.Macroreparto + ART.Reparto;
                ART.Reparto = ART.Sottoreparto;
                ART.Sottoreparto = "";
            }
            ART.FlagPubbl = dtrow["FlagPubbl"] == DBNull.Value ? "" : dtrow["FlagPubbl"].ToString().Trim();
            ART.FlagPubbl = dtrow["FlagPubbl"] == DBNull.Value ? "" : dtrow["FlagPubbl"].ToString().Trim();
            // A null VAT value defaults to 1, not 0.
            ART.IVA = dtrow["IVA"] == DBNull.Value ? 1 : Convert.ToDouble(dtrow["IVA"].ToString().Trim());
            ART.EAN = dtrow["EAN"] == DBNull.Value ? "" : dtrow["EAN"].ToString().Trim();
            ART.FlagDisp = dtrow["FlagDisp"] == DBNull.Value ? "" : dtrow["FlagDisp"].ToString().Trim();
            ART.Tassa = dtrow["Tassa"] == DBNull.Value ? 0d : Convert.ToDouble(dtrow["Tassa"].ToString().ToString().Trim());
            ART.Accisa = dtrow["Accisa"] == DBNull.Value ? 0d : Convert.ToDouble(dtrow["Accisa"].ToString().ToString().Trim());
            ART.Contrassegno = dtrow["Contrassegno"] == DBNull.Value ? 0d : Convert.ToDouble(dtrow["Contrassegno"].ToString().ToString().Trim());
            ART.CONAI = dtrow["CONAI"] == DBNull.Value ? 0d : Convert.ToDouble(dtrow["CONAI"].ToString().ToString().Trim());
            ART.UM = dtrow["UM"] == DBNull.Value ? "" : dtrow["UM"].ToString().Trim();
            ART.EANPezzo = dtrow["EANPezzo"] == DBNull.Value ? "" : dtrow["EANPezzo"].ToString().Trim();
            ART.PesoCartone = dtrow["PesoCartone"] == DBNull.Value ? 0d : Convert.ToDouble(dtrow["PesoCartone"].ToString());
            // Both null and zero collapse to 1, so "0" gives 1 and "6" gives 6. A non-null value
            // is parsed twice.
            ART.QxcC = (dtrow["QxcC"] == DBNull.Value ? 1 : Convert.ToDouble(dtrow["QxcC"].ToString()) == 0 ? 1 : Convert.ToDouble(dtrow["QxcC"].ToString()));
            ART.QxcM = dtrow["QxcM"] == DBNull.Value ? 1 : Convert.ToDouble(dtrow["QxcM"].ToString()) == 0 ? 1 : Convert.ToDouble(dtrow["QxcM"].ToString());
            ART.Fornitore = dtrow["Fornitore"] == DBNull.Value ? "" : dtrow["Fornitore"].ToString().Trim();
            ART.Sottolinea = dtrow["Sottolinea"] == DBNull.Value ? "" : dtrow["Sottolinea"].ToString().Trim();
            ART.DesConf = dtrow["DesConf"] == DBNull.Value ? "" : dtrow["DesConf"].ToString().Trim();
            ART.DesMin = dtrow["DesMin"] == DBNull.Value ? "" : dtrow["DesMin"].ToString().Trim();
            ART.QxCCluster = dtrow["QxCCluster"] == DBNull.Value ? 1 : Convert.ToDouble(dtrow["QxCCluster"].ToString());
            ART.DesCluster = dtrow["DesCluster"] == DBNull.Value ? "" : dtrow["DesCluster"].ToString().Trim();
            ART.MinORd = dtrow["MinORd"] == DBNull.Value ? 0 : Convert.ToInt32(dtrow["MinORd"].ToString());
            ART.FlagPeso = dtrow["FlagPeso"] == DBNull.Value ? "" : dtrow["FlagPeso"].ToString().Trim();
            ART.FlagPesovar = dtrow["FlagPesovar"] == DBNull.Value ? "" : dtrow["FlagPesovar"].ToString().Trim();
            ART.UMStandard = dtrow["UMStandard"] == DBNull.Value ? "" : dtrow["UMStandard"].ToString().Trim();
            // When descrizione2 has a value and Cartaria is off, it is appended to the main
            // description with a space, so "ACQUA" and "1.5L" become "ACQUA 1.5L". When the column
            // is null, descrizione2 is not assigned here.
            if (dtrow["descrizione2"] != DBNull.Value)
            {
                if (!App.MyApplication.Cartaria)
                {
                    ART.Descrizione = ART.Descrizione + " " + dtrow["descrizione2"].ToString().Trim();
                }
                ART.descrizione2 = dtrow["descrizione2"].ToString().Trim();
            }
            ART.scontomerce = dtrow["scontomerce"] == DBNull.Value ? "" : dtrow["scontomerce"].ToString();
            ART.ettolitri = dtrow["ettolitri"] == DBNull.Value ? 0d : Convert.ToDouble(dtrow["ettolitri"].ToString());
            ART.articolosconto = dtrow["articolosconto"] == DBNull.Value ? "" : dtrow["articolosconto"].ToString().Trim();
            ART.notaarticolo = dtrow["notaarticolo"] == DBNull.Value ? "" : dtrow["notaarticolo"].ToString().Trim();
            ART.costo = dtrow["costo"] == DBNull.Value ? 0d : Convert.ToDouble(dtrow["costo"].ToString());
            ART.CategoriaBorsellino = dtrow["CategoriaBorsellino"] == DBNull.Value ? "" : dtrow["CategoriaBorsellino"].ToString().Trim();
            ART.SCONTOMAX = dtrow["SCONTOMAX"] == DBNull.Value ? 0d : Convert.ToDouble(dtrow["SCONTOMAX"].ToString().ToString());
            ART.COEMARCHI = 0;
            ART.DESUMMARCHI = dtrow["DESUMMARCHI"] == DBNull.Value ? "" : dtrow["DESUMMARCHI"].ToString().Trim();
            ART.CODICE_AZIENDA = dtrow["CODICE_AZIENDA"] == DBNull.Value ? "" : dtrow["CODICE_AZIENDA"].ToString().Trim();
            ART.capacita = dtrow["capacita"] == DBNull.Value ? 0 : Convert.ToDouble(dtrow["capacita"].ToString());
            ART.escludi_assortimento = dtrow["escludi_assortimento"] == DBNull.Value ? "" : dtrow["escludi_assortimento"].ToString().Trim();
            ART.FORMATO = dtrow["FORMATO"] == DBNull.Value ? "" : dtrow["FORMATO"].ToString().Trim();
            ART.BRAND = dtrow["BRAND"] == DBNull.Value ? "" : dtrow["BRAND"].ToString().Trim();
            ART.QXPAL = dtrow["QXPAL"] == DBNull.Value ? 0 : Convert.ToDouble(dtrow["QXPAL"].ToString().Trim());
            ART.QTAMINSCQTA = dtrow["QTAMINSCQTA"] == DBNull.Value ? 0 : Convert.ToDouble(dtrow["QTAMINSCQTA"].ToString());
            ART.Margine_minimo = 0;
            // Under CyteVan some fields carry other data. The QTAMINSCQTA value moves into
            // ettolitri and QTAMINSCQTA is zeroed. EANPezzo holds the DATASCADENZA text, and
            // COEMARCHI is read from its column instead of staying 0.
            if (App.MyApplication.CyteVan)
            {
                ART.ettolitri = ART.QTAMINSCQTA;
                ART.EANPezzo = dtrow["DATASCADENZA"] == DBNull.Value ? "" : dtrow["DATASCADENZA"].ToString().Trim();
                ART.QTAMINSCQTA = 0;
                ART.COEMARCHI = dtrow["COEMARCHI"] == DBNull.Value ? 0 : Convert.ToDouble(dtrow["COEMARCHI"].ToString());
                // Unless Serra is also set, the SCONTOMAX column value is moved into MaxOrd and
                // SCONTOMAX is cleared.
                if (App.MyApplication.CyteVan && App.MyApplication.Serra == false)
                {
                    ART.SCONTOMAX = 0;
                    ART.MaxOrd = dtrow["SCONTOMAX"] == DBNull.Value ? 0 : Convert.ToDouble(dtrow["SCONTOMAX"].ToString());
                }
            }
            // These margin and quantity-discount fields are fixed defaults and are not read from
            // the row.
            ART.Blocca_Margine_Minimo = "N";
            ART.Margine_Massimo = 0;
            ART.Blocca_Margine_Massimo = "N";
            ART.ESCLUDI_CALCOLO_MARGINE = "";
            ART.SCONTOQTA = 0;
            // This overwrites the CategoriaBorsellino column value read above, so every item ends
            // with "01".
            ART.CategoriaBorsellino = "01";
            ART.TAG1 = "";
            ART.TAG2 = "";
            ART.TAG3 = "";
            ART.TAG4 = "";
            ART.TAG5 = "";
            // The TAG values read here replace the empty strings assigned just above.
            ART.TAG1 = dtrow["TAG1"] == DBNull.Value ? "" : dtrow["TAG1"].ToString().Trim();
            ART.TAG2 = dtrow["TAG2"] == DBNull.Value ? "" : dtrow["TAG2"].ToString().Trim();
            ART.TAG3 = dtrow["TAG3"] == DBNull.Value ? "" : dtrow["TAG3"].ToString().Trim();
            ART.TAG4 = dtrow["TAG4"] == DBNull.Value ? "" : dtrow["TAG4"].ToString().Trim();
            ART.TAG5 = dtrow["TAG5"] == DBNull.Value ? "" : dtrow["TAG5"].ToString().Trim();
            // articolosconto always ends as the item code, discarding the column value read
            // earlier.
            ART.articolosconto = ART.Codice;
            // Outside CyteVan and Cartaria, EANPezzo carries the COLLI text instead, or "0" when
            // it is null.
            if (App.MyApplication.CyteVan == false && App.MyApplication.Cartaria == false)
            {
                ART.EANPezzo = dtrow["COLLI"] == DBNull.Value ? "0" : dtrow["COLLI"].ToString().Trim();
            }
            // UMStandard is set before the conversion. If reading DISPONIBILITA throws, the
            // exception is swallowed, UMStandard stays "U" and ettolitri keeps its earlier value.
            if (App.MyApplication.Cartaria)
            {
                try
                {
                    ART.UMStandard = "U";
                    ART.ettolitri = dtrow["DISPONIBILITA"] == DBNull.Value ? 0d : Convert.ToDouble(dtrow["DISPONIBILITA"].ToString());
                }
                catch
                {
                }
            }
            ART.CODICE_VUOTO = "";
            // Under Raltadex, PesoPezzo is read here and again by the next block. CODICE_VUOTO is
            // only filled in this case and stays "" otherwise.
            if (App.MyApplication.Raltadex)
            {
                ART.PesoPezzo = dtrow["PesoPezzo"] == DBNull.Value ? 0d : Convert.ToDouble(dtrow["PesoPezzo"].ToString().ToString());
                ART.CODICE_VUOTO = dtrow["CODICE_VUOTO"] == DBNull.Value ? "" : dtrow["CODICE_VUOTO"].ToString().Trim();
            }
            if ((App.MyApplication.Raltadex || App.MyApplication.Briravan))
            {
                ART.PesoPezzo = dtrow["PesoPezzo"] == DBNull.Value ? 0d : Convert.ToDouble(dtrow["PesoPezzo"].ToString().ToString());
            }
            // For weighed items with a piece weight above 1, ettolitri is divided by that weight,
            // so 12 with PesoPezzo 3 becomes 4. An empty or null pack description then falls back
            // to the unit of measure.
            if (App.MyApplication.Briravan)
            {
                try
                {
                    if (ART.FlagPeso == "S" & ART.PesoPezzo > 1) ART.ettolitri = ART.ettolitri / ART.PesoPezzo;
                }
                catch
                {

                }
                ART.DesConf = (ART.DesConf == null ? ART.UM : (ART.DesConf == "" ? ART.UM : ART.DesConf));
            }
            // Serra replaces the whole hierarchy with Sottolinea as the single top level. This
            // discards any Sposta_Livello reshaping done above.
            if (App.MyApplication.Serra)
            {
                ART.Macroreparto = ART.Sottolinea;
                ART.Reparto = "";
                ART.Sottoreparto = "";
                ART.PesoPezzo = dtrow["PesoPezzo"] == DBNull.Value ? 0d : Convert.ToDouble(dtrow["PesoPezzo"].ToString().ToString());
            }
            if (App.MyApplication.Raltadex)
            {
                ART.BUS1 = dtrow["BUS1"] == DBNull.Value ? "" : dtrow["BUS1"].ToString().Trim();
                ART.BUS2 = dtrow["BUS2"] == DBNull.Value ? "" : dtrow["BUS2"].ToString().Trim();
                ART.BUS3 = dtrow["BUS3"] == DBNull.Value ? "" : dtrow["BUS3"].ToString().Trim();
                ART.BUS4 = dtrow["BUS4"] == DBNull.Value ? "" : dtrow["BUS4"].ToString().Trim();

            }
            // Under Prinorio without CyteVan, MaxOrd comes from QTA_MAX. Any exception is
            // swallowed and MaxOrd is left unchanged.
            if (App.MyApplication.Prinorio && App.MyApplication.CyteVan == false)
            {
                try
                {
                    ART.MaxOrd = dtrow["QTA_MAX"] == DBNull.Value ? 0 : Convert.ToDouble(dtrow["QTA_MAX"].ToString());
                }
                catch
                {

                }
            }
            // Under Diametro, CodSconto1 and FlagPubbl take the reparto and FLAGSFUSO columns
            // untrimmed. Items with a piece weight force QxcC to 1.
            if (App.MyApplication.Diametro)
            {
                ART.PesoPezzo = dtrow["PesoPezzo"] == DBNull.Value ? 0d : Convert.ToDouble(dtrow["PesoPezzo"].ToString().ToString());
                ART.CodSconto1 = dtrow["reparto"] == DBNull.Value ? "" : dtrow["reparto"].ToString();
                ART.FlagPubbl = dtrow["FLAGSFUSO"] == DBNull.Value ? "" : dtrow["FLAGSFUSO"].ToString();
                if (ART.PesoPezzo > 0) ART.QxcC = 1;
            }
            // A final pass runs after every flag block. Empty descriptions get "PZ" and "CT", and
            // both pack quantities are guaranteed non-zero on return.
            if (ART.DesMin == "") ART.DesMin = "PZ";
            if (ART.DesConf == "") ART.DesConf = "CT";
            if (ART.QxcM == 0) ART.QxcM = 1;
            if (ART.QxcC == 0) ART.QxcC = 1;
            return ART;
        }
        /// <summary>
        /// Blocks the calling thread on the task's Result until it completes. A failure in the task
        /// surfaces as an AggregateException.
        /// </summary>
        private bool f_partinc()
        {
            return App.myDB.f_partinc().Result;

        }
    }
}
