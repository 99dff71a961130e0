// The host's part: starts the stand-in platform and creates the app.
using System;

namespace FieldCustomer.Example
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            var app = new FieldCustomer.App();
            return 0;
        }
    }
}
