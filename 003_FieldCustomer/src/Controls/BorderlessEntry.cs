// The project's entry without its own border (the pages draw one around it).
using Xamarin.Forms;

namespace FieldCustomer.Controls
{
    public class BorderlessEntry : Entry
    {
    }
}
