// Stand-in for Xamarin.Forms: value types (Color, Thickness, LayoutOptions, GridLength...), enums, Easing, Animation.
using System;
using System.Globalization;
using System.Threading.Tasks;

namespace Xamarin.Forms
{
    /// <summary>
    /// Imitates the Xamarin.Forms value types, enums, easing and animation helpers. Color records
    /// whether it was set, so Default stays apart from transparent black, and animations apply
    /// their end value synchronously.
    /// </summary>
    public enum BindingMode { Default, TwoWay, OneWay, OneWayToSource, OneTime }
    public enum StackOrientation { Vertical, Horizontal }
    public enum ScrollOrientation { Vertical, Horizontal, Both, Neither }
    public enum TextAlignment { Start, Center, End }
    public enum LineBreakMode { NoWrap, WordWrap, CharacterWrap, HeadTruncation, TailTruncation, MiddleTruncation }
    [Flags] public enum FontAttributes { None = 0, Bold = 1, Italic = 2 }
    [Flags] public enum TextDecorations { None = 0, Underline = 1, Strikethrough = 2 }
    public enum Aspect { AspectFit, AspectFill, Fill }
    public enum EditorAutoSizeOption { Disabled, TextChanges }
    public enum GridUnitType { Absolute, Star, Auto }
    public enum LayoutAlignment { Start, Center, End, Fill }
    public enum TargetIdiom { Unsupported, Phone, Tablet, Desktop, TV, Watch }
    public enum NamedSize { Default, Micro, Small, Medium, Large, Body, Header, Title, Subtitle, Caption }
    public enum ListViewSelectionMode { None, Single }
    public enum DependencyFetchTarget { GlobalInstance, NewInstance }

    public struct Color
    {
        public double R { get; }
        public double G { get; }
        public double B { get; }
        public double A { get; }
        bool set;
        public Color(double r, double g, double b, double a) { R = Clamp(r); G = Clamp(g); B = Clamp(b); A = Clamp(a); set = true; }
        public Color(double r, double g, double b) : this(r, g, b, 1) { }
        public Color(double value) : this(value, value, value, 1) { }
        static double Clamp(double v) => v < 0 ? 0 : v > 1 ? 1 : v;
        public bool IsDefault => !set;
        public static readonly Color Default = default;
        public static readonly Color Transparent = new Color(1, 1, 1, 0);
        public static readonly Color Black = FromRgb(0, 0, 0), White = FromRgb(255, 255, 255), Red = FromRgb(255, 0, 0),
            Green = FromRgb(0, 128, 0), Blue = FromRgb(0, 0, 255), Gray = FromRgb(128, 128, 128), LightGray = FromRgb(211, 211, 211),
            DarkGray = FromRgb(169, 169, 169), Yellow = FromRgb(255, 255, 0), Orange = FromRgb(255, 165, 0),
            PaleVioletRed = FromRgb(219, 112, 147), Purple = FromRgb(128, 0, 128), Pink = FromRgb(255, 192, 203),
            Silver = FromRgb(192, 192, 192), Navy = FromRgb(0, 0, 128), LightBlue = FromRgb(173, 216, 230), DarkRed = FromRgb(139, 0, 0),
            LightGreen = FromRgb(144, 238, 144), DarkGreen = FromRgb(0, 100, 0), WhiteSmoke = FromRgb(245, 245, 245), Gold = FromRgb(255, 215, 0);
        public static Color FromRgb(int r, int g, int b) => FromRgba(r, g, b, 255);
        public static Color FromRgba(int r, int g, int b, int a) => new Color(r / 255.0, g / 255.0, b / 255.0, a / 255.0);
        public static Color FromRgb(double r, double g, double b) => new Color(r, g, b);
        public static Color FromHex(string hex)
        {
            hex = (hex ?? "").Trim().TrimStart('#');
            if (hex.Length == 3 || hex.Length == 4) { var s = ""; foreach (var c in hex) s += new string(c, 2); hex = s; }
            if (hex.Length == 6) hex = "FF" + hex;
            if (hex.Length != 8 || !uint.TryParse(hex, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out var v)) return Default;
            return FromRgba((int)(v >> 16 & 255), (int)(v >> 8 & 255), (int)(v & 255), (int)(v >> 24));
        }
        public string ToHex() => IsDefault ? "Default" : $"#{(int)(A * 255):X2}{(int)(R * 255):X2}{(int)(G * 255):X2}{(int)(B * 255):X2}";
        public override string ToString() => ToHex();
        public static bool operator ==(Color a, Color b) => a.Equals(b);
        public static bool operator !=(Color a, Color b) => !a.Equals(b);
    }

    public struct Thickness
    {
        public double Left { get; set; }
        public double Top { get; set; }
        public double Right { get; set; }
        public double Bottom { get; set; }
        public Thickness(double uniformSize) : this(uniformSize, uniformSize, uniformSize, uniformSize) { }
        public Thickness(double horizontalSize, double verticalSize) : this(horizontalSize, verticalSize, horizontalSize, verticalSize) { }
        public Thickness(double left, double top, double right, double bottom) { Left = left; Top = top; Right = right; Bottom = bottom; }
        public static implicit operator Thickness(double uniformSize) => new Thickness(uniformSize);
        public override string ToString() => FormattableString.Invariant($"{Left},{Top},{Right},{Bottom}");
    }

    public struct LayoutOptions
    {
        public LayoutAlignment Alignment { get; set; }
        public bool Expands { get; set; }
        public LayoutOptions(LayoutAlignment alignment, bool expands) { Alignment = alignment; Expands = expands; }
        public static readonly LayoutOptions Start = new LayoutOptions(LayoutAlignment.Start, false), Center = new LayoutOptions(LayoutAlignment.Center, false),
            End = new LayoutOptions(LayoutAlignment.End, false), Fill = new LayoutOptions(LayoutAlignment.Fill, false),
            StartAndExpand = new LayoutOptions(LayoutAlignment.Start, true), CenterAndExpand = new LayoutOptions(LayoutAlignment.Center, true),
            EndAndExpand = new LayoutOptions(LayoutAlignment.End, true), FillAndExpand = new LayoutOptions(LayoutAlignment.Fill, true);
        public override string ToString() => Alignment + (Expands ? "AndExpand" : "");
    }

    public struct GridLength
    {
        public double Value { get; }
        public GridUnitType GridUnitType { get; }
        public GridLength(double value) : this(value, GridUnitType.Absolute) { }
        public GridLength(double value, GridUnitType type) { Value = value; GridUnitType = type; }
        public bool IsAuto => GridUnitType == GridUnitType.Auto;
        public bool IsStar => GridUnitType == GridUnitType.Star;
        public static GridLength Auto => new GridLength(1, GridUnitType.Auto);
        public static GridLength Star => new GridLength(1, GridUnitType.Star);
        public static implicit operator GridLength(double absoluteValue) => new GridLength(absoluteValue);
        public override string ToString() => IsAuto ? "Auto" : IsStar ? FormattableString.Invariant($"{Value}*") : Value.ToString(CultureInfo.InvariantCulture);
    }

    public class Keyboard
    {
        readonly string name;
        Keyboard(string name) { this.name = name; }
        public static Keyboard Default { get; } = new Keyboard("Default");
        public static Keyboard Email { get; } = new Keyboard("Email");
        public static Keyboard Numeric { get; } = new Keyboard("Numeric");
        public override string ToString() => name;
    }

    public class Easing
    {
        /// <summary>
        /// This stub discards the function, unlike Xamarin.Forms, where the Easing keeps it and
        /// applies it to each animation step.
        /// </summary>
        public Easing(Func<double, double> easingFunc) { }
        public static readonly Easing Linear = new Easing(x => x);
        public static readonly Easing SinInOut = new Easing(x => -Math.Cos(Math.PI * x) / 2 + .5);
        public static implicit operator Easing(Func<double, double> func) => new Easing(func);
    }

    public interface IAnimatable { void BatchBegin(); void BatchCommit(); }

    // Animations run to their end value at once: the text screen has no frames.
    public class Animation
    {
        readonly Action<double> callback;
        readonly double end;
        readonly Action finished;
        public Animation() { }
        public Animation(Action<double> callback, double start = 0, double end = 1, Easing easing = null, Action finished = null)
        { this.callback = callback; this.end = end; this.finished = finished; }
        /// <summary>
        /// The rate, length, easing and repeat arguments are ignored, and finished always reports
        /// that the animation was not cancelled.
        /// </summary>
        public void Commit(IAnimatable owner, string name, uint rate = 16, uint length = 250, Easing easing = null,
            Action<double, bool> finished = null, Func<bool> repeat = null)
        {
            callback?.Invoke(end);
            this.finished?.Invoke();
            finished?.Invoke(end, false);
        }
    }

    public static class ViewExtensions
    {
        /// <summary>
        /// Sets the opacity at once, ignoring length and easing, and returns false, which
        /// Xamarin.Forms uses for an animation that was not cancelled; Xamarin.Forms fades over
        /// length milliseconds instead.
        /// </summary>
        public static Task<bool> FadeTo(this VisualElement view, double opacity, uint length = 250, Easing easing = null)
        { view.Opacity = opacity; return Task.FromResult(false); }
    }
}
