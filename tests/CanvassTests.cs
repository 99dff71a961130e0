// Canvass promotions (ItemsCanvass): a canvass received with a sync, opened from the catalogue's promo tab, registered into the order or deleted.
using System;
using System.IO;
using System.Linq;
using System.Text;
using Xunit;

namespace FieldCustomer.Tests
{
    /// <summary>
    /// Checks a canvass promotion end to end. Sincronizza returns an action that imports the
    /// canvass header, sale lines and gift line. CatalogoTests.Apri runs that action during
    /// catalogue start-up, so the canvass list is read after the import. The first test fills the
    /// sale quantities up to the threshold, adds the gift, registers the canvass into the temporary
    /// order lines, then reopens and deletes it. The second test checks that a canvass whose dates
    /// are already past is not listed.
    /// </summary>
    [Collection("App")]
    public class CanvassTests
    {
        // SIACVM header (buy 6 drinks, get the biscuits free), SIACVD sale lines A1 and A2, SIACV2 gift line B1, as fixed-width records.
        static Action Sincronizza(int dal, int al) => () =>
        {
            // dal and al are day offsets from today, written as ddMMyyyy. For example, (-1, 30)
            // makes a canvass valid from yesterday to thirty days ahead.
            Importa("SIACVM", $"{"CV1",-10}1{"Estate: 6 bevande, biscotti in omaggio",-50}{DateTime.Today.AddDays(dal):ddMMyyyy}{DateTime.Today.AddDays(al):ddMMyyyy}S{"",31}00006M{"",10}");
            // The two SIACVD records differ only in line number and article, giving sale lines A1
            // and A2.
            Importa("SIACVD", $"{"CV1",-10}1{1,10:D10}{"",2}{"A1",-15}{"",41}", $"{"CV1",-10}1{2,10:D10}{"",2}{"A2",-15}{"",41}");
            Importa("SIACV2", $"{"CV1",-10}100006{"",15}{1,10:D10}{"",2}{"B1",-15}{"",37}");
        };

        static void Importa(string file, params string[] righe)
        {
            int n = 0;
            // Unlike the other Importa helpers, this one ignores the result of Importa_File_.
            App.myDB.Importa_File_(new StreamReader(new MemoryStream(Encoding.UTF8.GetBytes(string.Join("\n", righe) + "\n"))), file, "", ref n);
        }

        [Fact]
        public void Canvass_soglia_omaggio_registrazione_e_cancellazione()
        {
            // The sync runs inside Apri after the base data is inserted, so the canvass can refer
            // to articles A1, A2 and B1.
            var s = CatalogoTests.Apri(Sincronizza(-1, 30));
            s.Do("tap tabView 2");
            var cv = s.Do("tap Listcanvass 0");
            Assert.Matches("Icon_Alert.png(.|\\n)*Acqua naturale(.|\\n)*Aranciata", cv);
            Assert.Contains("<img Icon_Alert.png>", s.Do("tap #8 0"));
            // A quantity of 4 alone stays below the six drinks the header requires.
            s.Do("type edtqta 4");
            // Registering below the threshold is refused with the canvass message, which Chiudi
            // dismisses.
            Assert.Contains("Non sono state rispettate le condizioni del canvass", s.Do("tap \"addcarrello.png\""));
            s.Do("tap \"Chiudi\"");
            // Adding 2 on the second line brings the total to 4 + 2 = 6, and the icon turns to ok.
            Assert.Contains("<img ok.png>", s.Do("type #38 2"));
            Assert.Contains("Biscotti", s.Do("tap #7 1"));
            // A gift quantity of 2 is flagged and 1 is accepted, so the allowance for six drinks
            // is one gift.
            Assert.Contains("<img Icon_Alert.png>", s.Do("type edtqtaoma 2"));
            Assert.Contains("<img ok.png>", s.Do("type edtqtaoma 1"));
            Assert.Contains("Confermi la registrazione del canvass?", s.Do("tap \"addcarrello.png\""));
            // The order counter reads 7: four A1, two A2 and one free B1.
            Assert.Contains("btntot [7]", s.Do("tap \"Si\""));
            // Every registered line carries the canvass code. The gift sits in
            // Quantita_Omaggio_ordine, not in Quantita_ordine.
            Assert.Equal(new[] { "A1 4 0 CV1", "A2 2 0 CV1", "B1 0 1 CV1" }, App.MyApplication.MyOrder.MyDetailOrderTemp
                .Select(r => $"{r.Codice_Articolo_ordine} {r.Quantita_ordine} {r.Quantita_Omaggio_ordine} {r.IDCanvass}").OrderBy(r => r));
            // Reopening the canvass shows the registered quantities again.
            Assert.Contains("edtqta SfNumericUpDown: 4", s.Do("tap Listcanvass 0"));
            Assert.Contains("Confermi la cancellazione del canvass?", s.Do("tap \"cestino.png\""));
            s.Do("tap \"Si\"");
            // Deleting the canvass removes all three of its lines from the temporary order.
            Assert.Empty(App.MyApplication.MyOrder.MyDetailOrderTemp);
            Assert.Contains("vuoi uscire senza salvare?", s.Do("back"));
            // Leaving without saving returns to the catalogue with a zero counter.
            Assert.Contains("btntot [0]", s.Do("tap \" Si \""));
        }

        [Fact]
        public void Canvass_scaduto_non_compare()
        {
            var s = CatalogoTests.Apri(Sincronizza(-30, -2));
            // The dates (-30, -2) make the canvass end two days ago, so the promo tab lists
            // nothing.
            Assert.Contains("Listcanvass list, 0 items", s.Do("tap tabView 2"));
        }
    }
}
