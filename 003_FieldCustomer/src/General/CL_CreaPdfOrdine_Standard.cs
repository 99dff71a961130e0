/*
 * Writes one order as an A4 PDF with iTextSharp. The order header, left-joined to
 * AnagraficaClienti for VAT and billing fields, and the order's lines are read from the _Sto
 * tables when Storico is true, otherwise from Testata_Ordine and Righe_Ordini. It then writes the
 * company name, the header paragraphs, a five-column line table and the totals to a file in
 * DirPDF. Both reads run on pool threads and are waited on, so the caller blocks until they
 * finish. The method returns the file path, or "" when no header row comes back or the lines query
 * returns null.
 */
using System;
using System.IO;
using System.Linq;
using iTextSharp.text;
using iTextSharp.text.pdf;

namespace FieldCustomer.General
{
    public class CL_CreaPdfOrdine_Standard
    {
        /// <summary>
        /// These fonts are shared by every paragraph and cell: 9-point Helvetica, with the bold one
        /// used for headings and totals.
        /// </summary>
        Font fNormale = FontFactory.GetFont(BaseFont.HELVETICA, 9);
        Font fGrassetto = FontFactory.GetFont(BaseFont.HELVETICA, 9, Font.BOLD);

        public string CreaPdfOrdine(DateTime DataOggi, string NumOrd, string Terminale, string DirPDF, string DirPhoto, string sNota, bool Storico)
        {
            string sTestata = Storico ? "Testata_Ordine_Sto" : "Testata_Ordine";
            string sRighe = Storico ? "Righe_Ordini_Sto" : "Righe_Ordini";
            // NumOrd is placed in the SQL without quotes, so it must be numeric text. The left
            // join keeps the header even when no client row matches.
            var testata = System.Threading.Tasks.Task.Run(() => App.myDB.Leggi_Testata_OrdinePDF("SELECT T.*, A.Codice, A.Partiva as PartIVA, A.CodiceFatt, A.IW FROM " + sTestata + " T left join AnagraficaClienti A on A.Codice = T.Codice_Cliente where T.NumeroOrdine = " + NumOrd)).Result;
            // NumeroRiga is cast so that lines sort by number: 2 comes before 10, which a text
            // sort would put the other way round.
            var righe = System.Threading.Tasks.Task.Run(() => App.myDB.Leggi_Righe_OrdinePDF("SELECT * FROM " + sRighe + " where NumeroOrdine = " + NumOrd + " order by cast(NumeroRiga as integer)")).Result;
            // An empty line list still passes this check and produces a PDF with only the header
            // and a 0.00 total.
            if (testata == null || testata.Count == 0 || righe == null)
                return "";
            TESTATA_ORDINEPDF tes = testata[0];
            // Terminal T1 and order 57 give Ordine_T1_57_ followed by DataOggi as yyyyMMdd.
            // FileMode.Create overwrites any file with that name.
            string NomeFile = Path.Combine(DirPDF, "Ordine_" + Terminale + "_" + NumOrd + "_" + DataOggi.ToString("yyyyMMdd") + ".pdf");

            using (FileStream fs = new FileStream(NomeFile, FileMode.Create))
            {
                Document doc = new Document(PageSize.A4, 30, 30, 30, 30);
                // This binds the writer to the stream, and it must come before Open so that the
                // content is written to fs.
                PdfWriter.GetInstance(doc, fs);
                doc.Open();
                doc.Add(new Paragraph(App.MyApplication.MyParametry.Societa, FontFactory.GetFont(BaseFont.HELVETICA, 14, Font.BOLD)));
                doc.Add(new Paragraph("Ordine n. " + NumOrd + " del " + tes.Data_Ordine.ToString("dd/MM/yyyy") + "   Consegna: " + tes.Data_Consegna.ToString("dd/MM/yyyy"), fGrassetto));
                doc.Add(new Paragraph("Cliente: " + tes.Codice_Cliente + " " + tes.Nome_Cliente1, fNormale));
                doc.Add(new Paragraph((tes.Indirizzo + " " + tes.Cap + " " + tes.Localita + " " + tes.Provincia).Trim(), fNormale));
                if (!string.IsNullOrEmpty(tes.PartIVA))
                    doc.Add(new Paragraph("P.IVA " + tes.PartIVA, fNormale));
                if (!string.IsNullOrEmpty(tes.Nota))
                    doc.Add(new Paragraph("Note: " + tes.Nota, fNormale));
                doc.Add(new Paragraph(" ", fNormale));

                // The relative widths add up to 100, so the description column gets 45% of the
                // table width.
                PdfPTable tab = new PdfPTable(new float[] { 15, 45, 12, 14, 14 });
                tab.WidthPercentage = 100;
                foreach (string s in new[] { "Codice", "Descrizione", "Quantita", "Prezzo", "Totale" })
                    tab.AddCell(new PdfPCell(new Phrase(s, fGrassetto)));
                foreach (RIGHE_ORDINEPDF riga in righe)
                {
                    tab.AddCell(new Phrase(riga.Codice_Articolo_ordine, fNormale));
                    tab.AddCell(new Phrase(riga.Descrizione_Articolo_ordine, fNormale));
                    // The "0.##" format drops trailing zeros: 3 prints as 3, 2.5 as 2.5 and 1.256
                    // as 1.26. The unit of the line follows the number.
                    Cella(tab, riga.Quantita_ordine.ToString("0.##") + " " + riga.UV_ordine);
                    // N2 takes its separators from the thread's culture, so 1234.5 can print as
                    // 1,234.50 or as 1.234,50.
                    Cella(tab, riga.Prezzo_Unitario_ordine.ToString("N2"));
                    Cella(tab, riga.Totale_Riga.ToString("N2"));
                }
                doc.Add(tab);
                // The order total is the sum of Totale_Riga as stored; it is not recomputed from
                // quantity times price.
                doc.Add(new Paragraph("Totale righe: " + righe.Count + "   Totale ordine: " + righe.Sum(r => r.Totale_Riga).ToString("N2"), fGrassetto));
                // The deposit line is printed only when TotCauzioni is nonzero.
                if (tes.TotCauzioni != 0)
                    doc.Add(new Paragraph("Cauzioni: " + tes.TotCauzioni.ToString("N2"), fNormale));
                // Close finishes the PDF before the using block disposes of the stream.
                doc.Close();
            }
            return NomeFile;
        }

        /// <summary>
        /// Right-aligns the numeric cells; the code and description cells keep the default
        /// alignment.
        /// </summary>
        void Cella(PdfPTable tab, string s)
        {
            tab.AddCell(new PdfPCell(new Phrase(s, fNormale)) { HorizontalAlignment = Element.ALIGN_RIGHT });
        }
    }
}
