// Stands in for the device service that keeps the screen on during a synchronisation (IScreenDisable): records the state.
using FieldCustomer.General;

namespace FieldCustomer.Example
{
    public class ScreenDisable : IScreenDisable
    {
        public static bool SchermoSempreAcceso;

        public void AbilitaDisabilitaScreen(bool disabilita) => SchermoSempreAcceso = disabilita;
    }
}
