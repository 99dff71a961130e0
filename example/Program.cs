// The host's part: starts the stand-in platform, registers the device-only services, creates the app and runs the text screen on standard input/output.
using System;
using Xamarin.Forms.Platform.Text;

namespace FieldCustomer.Example
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            Xamarin.Forms.DependencyService.Register<FieldCustomer.General.IScreenDisable, ScreenDisable>();
            var app = new FieldCustomer.App();
            new Screen(app).Run(Console.In, Console.Out);
            return 0;
        }
    }
}
