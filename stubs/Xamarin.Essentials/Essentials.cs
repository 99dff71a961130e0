// Stand-in for Xamarin.Essentials: the device services the app calls, on a text host (see README).
using System.Threading.Tasks;
using Xamarin.Forms.Platform.Text;

namespace Xamarin.Essentials
{
    public enum DisplayOrientation { Portrait, Landscape }

    public class DisplayInfo
    {
        public DisplayOrientation Orientation { get; set; } = DisplayOrientation.Portrait;
    }

    public static class DeviceDisplay
    {
        public static DisplayInfo MainDisplayInfo { get; } = new DisplayInfo();
    }

    public class ShareFile
    {
        public ShareFile(string fullPath) { FullPath = fullPath; }
        public string FullPath { get; }
    }

    public class ShareFileRequest
    {
        public string Title { get; set; }
        public ShareFile File { get; set; }
    }

    // The share sheet of a text host: the file is handed on to the screen, which shows "shared: <file>".
    public static class Share
    {
        /// <summary>
        /// Opens no share sheet, unlike Xamarin.Essentials; it only logs the path.
        /// </summary>
        public static Task RequestAsync(ShareFileRequest request)
        {
            lock (MainLoop.Messages) MainLoop.Messages.Add("shared: " + request.File.FullPath);
            return Task.CompletedTask;
        }
    }
}
