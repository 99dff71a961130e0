// Stands in for the device service that keeps the screen on during a synchronisation (IScreenDisable): a text host has no screen to keep on.
using FieldCustomer.General;

namespace FieldCustomer.Example
{
    public class ScreenDisable : IScreenDisable
    {
        public void AbilitaDisabilitaScreen(bool disabilita) { }
    }
}
