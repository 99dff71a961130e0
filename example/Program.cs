// The host's part: starts the stand-in platform, registers the device-only services, creates the app and runs the text screen on standard input/output.
using System;
using FieldCustomer.General;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Text;

namespace FieldCustomer.Example
{
    public static class Program
    {
        // What the platform project does before the app starts: device-only services, and the back button of pages that override it (CoolContentPage).
        public static void Platform()
        {
            DependencyService.Register<IScreenDisable, ScreenDisable>();
            Screen.BackPressed = page =>
            {
                if (!(page is CoolContentPage cool) || !cool.EnableBackButtonOverride || cool.CustomBackButtonAction == null) return false;
                cool.CustomBackButtonAction();
                return true;
            };
        }

        public static int Main(string[] args)
        {
            Platform();
            var app = new FieldCustomer.App();
            new Screen(app).Run(Console.In, Console.Out);
            return 0;
        }
    }
}
