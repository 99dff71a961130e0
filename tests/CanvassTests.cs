// Canvass promotions (ItemsCanvass): a canvass received with a sync, opened from the catalogue's promo tab, registered into the order or deleted.
using System;
using System.IO;
using System.Linq;
using System.Text;
using FieldCustomer.General;
using Xamarin.Forms.Platform.Text;
using Xunit;
using Xunit.Abstractions;

namespace FieldCustomer.Tests
{
    [Collection("App")]
    public class CanvassTests
    {
        readonly ITestOutputHelper o;
        public CanvassTests(ITestOutputHelper o) { this.o = o; }

        // SIACVM header (buy 6 drinks, get the biscuits free, from yesterday for a month), SIACVD sale lines A1 and A2, SIACV2 gift line B1.
        static void Sincronizza()
        {
            string dal = DateTime.Today.AddDays(-1).ToString("ddMMyyyy"), al = DateTime.Today.AddDays(30).ToString("ddMMyyyy");
            Importa("SIACVM", $"{"CV1",-10}1{"Estate: 6 bevande, biscotti in omaggio",-50}{dal}{al}S{"",31}00006M{"",10}");
            Importa("SIACVD", $"{"CV1",-10}1{1,10:D10}{"",2}{"A1",-15}{"",41}", $"{"CV1",-10}1{2,10:D10}{"",2}{"A2",-15}{"",41}");
            Importa("SIACV2", $"{"CV1",-10}100006{"",15}{1,10:D10}{"",2}{"B1",-15}{"",37}");
        }

        static void Importa(string file, params string[] righe)
        {
            int n = 0;
            App.myDB.Importa_File_(new StreamReader(new MemoryStream(Encoding.UTF8.GetBytes(string.Join("\n", righe) + "\n"))), file, "", ref n);
        }

        [Fact]
        public void Esplora()
        {
            var s = CatalogoTests.Apri(Sincronizza);
            foreach (var c in new[] { "tap tabView 2", "tap Listcanvass 0", "type edtqta 4", "type #38 2", "tap #7 1", "type edtqtaoma 2", "type edtqtaoma 1", "tap \"addcarrello.png\"", "tap \"Si\"", "tap Listcanvass 0", "tap #7 1", "tap \"cestino.png\"", "tap \"Si\"", "back" })
            { o.WriteLine("> " + c); o.WriteLine(s.Do(c)); o.WriteLine(string.Join(", ", App.MyApplication.MyOrder.MyDetailOrderTemp.Select(r => r.Codice_Articolo_ordine + " " + r.Quantita_ordine + "+" + r.Quantita_Omaggio_ordine + " " + r.IDCanvass))); }
        }
    }
}
