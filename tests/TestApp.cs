// Starts App as the program does, on a fresh app folder (HOME pointed at a temp dir) or again on a given one.
using System;
using System.IO;
using System.Threading;

namespace FieldCustomer.Tests
{
    static class TestApp
    {
        public static string Home;

        public static App Start(string home = null)
        {
            // Without a home a new unique folder is used. Passing one restarts on that folder's
            // data.
            Home = home ?? Path.Combine(Path.GetTempPath(), "fc-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Home);
            Environment.SetEnvironmentVariable("HOME", Home);
            // Cleared so the app's data folder follows HOME and not an inherited setting.
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", null);
            Example.Program.Platform();
            // Whatever context new App() installs is replaced by the caller's again afterwards.
            var caller = SynchronizationContext.Current;
            var app = new App();
            SynchronizationContext.SetSynchronizationContext(caller);
            return app;
        }
    }
}
