// Device service the Trasmissione page calls to keep the screen on while it synchronises (registered by the host).
namespace FieldCustomer.General
{
    public interface IScreenDisable
    {
        /// <summary>
        /// One method covers both states, chosen by the disabilita flag.
        /// </summary>
        void AbilitaDisabilitaScreen(bool disabilita);
    }
}
