// Stand-in for Xamarin.Essentials: the device services the app calls, on a text host (see README).
using System;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    public enum DisplayOrientation { Unknown, Portrait, Landscape }

    public class DisplayInfo
    {
        public DisplayOrientation Orientation { get; set; } = DisplayOrientation.Portrait;
    }

    public static class DeviceDisplay
    {
        public static DisplayInfo MainDisplayInfo { get; } = new DisplayInfo();
    }
}
