// Resume an interrupted order: quit with a cart line, start again, the home page offers to resume it.
using Xamarin.Forms.Platform.Text;
using Xunit;

namespace FieldCustomer.Tests
{
    [Collection("App")]
    public class RipresaOrdineTests
    {
        [Fact]
        public void Al_riavvio_Si_riapre_l_ordine_con_le_righe_No_lo_scarta()
        {
            // The test opens the catalogue, orders 3 of the first product and quits the app with
            // that line still in the cart.
            var s = CatalogoTests.Apri();
            s.Do("tap ProductsListAll 0");
            s.Do("type edtqta 3");
            s.Do("tap btnconferma");
            s.Do("quit");

            // Restarting on the home page finds the unfinished order and asks whether to recover
            // it.
            s = new Screen(TestApp.Start(TestApp.Home));
            Assert.Contains("Vuoi recuperare l'ordine che si stava inserendo?", s.Do("show"));
            var ordine = s.Do("tap \"Si\"");
            // "Si" reopens the order with its single line, and the cart button shows the quantity
            // 3.
            Assert.Contains("btntot [3]", ordine);
            Assert.Equal(3d, Assert.Single(App.MyApplication.MyOrder.MyDetailOrderTemp).Quantita_ordine);
            s.Do("quit");

            s = new Screen(TestApp.Start(TestApp.Home));
            Assert.Contains("Vuoi recuperare l'ordine", s.Do("show"));
            // "No" discards the order, so the prompt is gone and Verifica_TmpOrder reports no
            // temporary order left.
            Assert.DoesNotContain("Vuoi recuperare l'ordine", s.Do("tap \"No\""));
            Assert.False(App.myDB.Verifica_TmpOrder());
        }
    }
}
