// Stand-in for Syncfusion's Xamarin.Forms controls: SfBorder, SfButton, SfCheckBox, SfSwitch, SfAvatarView, SfBadgeView, SfEffectsView, gradients, orientation values.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Syncfusion.XForms.Border
{
    public class SfBorder : ContentView
    {
        public static readonly BindableProperty BorderColorProperty = Bp.Of<SfBorder, Color>("BorderColor", Color.Black);
        public static readonly BindableProperty BorderWidthProperty = Bp.Of<SfBorder, double>("BorderWidth", 1d);
        public static readonly BindableProperty CornerRadiusProperty = Bp.Of<SfBorder, Thickness>("CornerRadius");

        public Color BorderColor { get => (Color)GetValue(BorderColorProperty); set => SetValue(BorderColorProperty, value); }
        public double BorderWidth { get => (double)GetValue(BorderWidthProperty); set => SetValue(BorderWidthProperty, value); }
        public Thickness CornerRadius { get => (Thickness)GetValue(CornerRadiusProperty); set => SetValue(CornerRadiusProperty, value); }
    }
}

namespace Syncfusion.XForms.Buttons
{
    using Syncfusion.XForms.Border;

    public class SfButton : SfBorder
    {
        public static readonly BindableProperty TextProperty = Bp.Of<SfButton, string>("Text");
        public static readonly BindableProperty TextColorProperty = Bp.Of<SfButton, Color>("TextColor");
        public static readonly BindableProperty FontFamilyProperty = Bp.Of<SfButton, string>("FontFamily");
        public static readonly BindableProperty FontSizeProperty = Bp.Of<SfButton, double>("FontSize", 14d);
        public static readonly BindableProperty HorizontalTextAlignmentProperty = Bp.Of<SfButton, TextAlignment>("HorizontalTextAlignment", TextAlignment.Center);
        public static readonly BindableProperty CommandProperty = Bp.Of<SfButton, ICommand>("Command");
        public static readonly BindableProperty CommandParameterProperty = Bp.Of<SfButton, object>("CommandParameter");

        public string Text { get => (string)GetValue(TextProperty); set => SetValue(TextProperty, value); }
        public Color TextColor { get => (Color)GetValue(TextColorProperty); set => SetValue(TextColorProperty, value); }
        public string FontFamily { get => (string)GetValue(FontFamilyProperty); set => SetValue(FontFamilyProperty, value); }
        public double FontSize { get => (double)GetValue(FontSizeProperty); set => SetValue(FontSizeProperty, value); }
        public TextAlignment HorizontalTextAlignment { get => (TextAlignment)GetValue(HorizontalTextAlignmentProperty); set => SetValue(HorizontalTextAlignmentProperty, value); }
        public ICommand Command { get => (ICommand)GetValue(CommandProperty); set => SetValue(CommandProperty, value); }
        public object CommandParameter { get => GetValue(CommandParameterProperty); set => SetValue(CommandParameterProperty, value); }

        public event EventHandler<EventArgs> Clicked;

        public override string ScreenDescribe() => $"[{(Content != null ? Content.ScreenDescribe() : Text)}]" + (IsEnabled ? "" : " (disabled)");
        public override IEnumerable<Element> ScreenChildren() => Enumerable.Empty<Element>();

        public override bool ScreenTap()
        {
            if (!IsEnabled) return false;
            Clicked?.Invoke(this, EventArgs.Empty);
            if (Command?.CanExecute(CommandParameter) == true) Command.Execute(CommandParameter);
            return true;
        }
    }

    public class SfCheckBox : SfButton
    {
        public static readonly BindableProperty IsCheckedProperty = Bp.Of<SfCheckBox, bool?>("IsChecked", false, mode: BindingMode.TwoWay);
        public static readonly BindableProperty CheckedColorProperty = Bp.Of<SfCheckBox, Color>("CheckedColor");

        public bool? IsChecked { get => (bool?)GetValue(IsCheckedProperty); set => SetValue(IsCheckedProperty, value); }
        public Color CheckedColor { get => (Color)GetValue(CheckedColorProperty); set => SetValue(CheckedColorProperty, value); }

        public override string ScreenDescribe() => $"[{(IsChecked == true ? "x" : " ")}] {Text}";

        /// <summary>
        /// A tap flips IsChecked only between true and false. This stub has no IsThreeState, unlike
        /// Syncfusion's SfCheckBox, which can also cycle through an indeterminate (null) state.
        /// </summary>
        public override bool ScreenTap()
        {
            if (IsEnabled) IsChecked = IsChecked != true;
            return base.ScreenTap();
        }
    }

    public class SwitchStateChangedEventArgs : EventArgs { }

    public class SfSwitch : View
    {
        public static readonly BindableProperty IsOnProperty = Bp.Of<SfSwitch, bool?>("IsOn", false,
            (s, o, n) => s.StateChanged?.Invoke(s, new SwitchStateChangedEventArgs()), BindingMode.TwoWay);

        public bool? IsOn { get => (bool?)GetValue(IsOnProperty); set => SetValue(IsOnProperty, value); }

        public event EventHandler<SwitchStateChangedEventArgs> StateChanged;

        public override string ScreenDescribe() => IsOn == true ? "SfSwitch [x]" : "SfSwitch [ ]";

        /// <summary>
        /// A tap flips IsOn only between true and false. This stub has no AllowIndeterminateState,
        /// unlike Syncfusion's SfSwitch, which can also take a null state.
        /// </summary>
        public override bool ScreenTap()
        {
            if (IsEnabled) IsOn = IsOn != true;
            return IsEnabled;
        }
    }
}

namespace Syncfusion.XForms.AvatarView
{
    public enum ContentType { Image, Custom }

    public class SfAvatarView : Syncfusion.XForms.Border.SfBorder
    {
        public static readonly BindableProperty ContentTypeProperty = Bp.Of<SfAvatarView, ContentType>("ContentType");
        public static readonly BindableProperty ImageSourceProperty = Bp.Of<SfAvatarView, ImageSource>("ImageSource");

        public ContentType ContentType { get => (ContentType)GetValue(ContentTypeProperty); set => SetValue(ContentTypeProperty, value); }
        public ImageSource ImageSource { get => (ImageSource)GetValue(ImageSourceProperty); set => SetValue(ImageSourceProperty, value); }
    }
}

namespace Syncfusion.XForms.BadgeView
{
    /// <summary>
    /// An empty ContentView here, with no BadgeText or BadgeSettings, so no badge is shown, unlike
    /// Syncfusion's SfBadgeView.
    /// </summary>
    public class SfBadgeView : ContentView { }
}

namespace Syncfusion.XForms.EffectsView
{
    [Flags]
    public enum SfEffects { Ripple = 2, Selection = 8 }

    /// <summary>
    /// The effect properties are only stored, so a touch plays no ripple or selection, unlike
    /// Syncfusion's SfEffectsView.
    /// </summary>
    public class SfEffectsView : ContentView
    {
        public static readonly BindableProperty TouchDownEffectsProperty = Bp.Of<SfEffectsView, SfEffects>("TouchDownEffects", SfEffects.Ripple);
        public static readonly BindableProperty HighlightColorProperty = Bp.Of<SfEffectsView, Color>("HighlightColor");
        public static readonly BindableProperty RippleAnimationDurationProperty = Bp.Of<SfEffectsView, double>("RippleAnimationDuration", 200d);

        public SfEffects TouchDownEffects { get => (SfEffects)GetValue(TouchDownEffectsProperty); set => SetValue(TouchDownEffectsProperty, value); }
        public Color HighlightColor { get => (Color)GetValue(HighlightColorProperty); set => SetValue(HighlightColorProperty, value); }
        public double RippleAnimationDuration { get => (double)GetValue(RippleAnimationDurationProperty); set => SetValue(RippleAnimationDurationProperty, value); }
    }
}

namespace Syncfusion.XForms.Graphics
{
    public class SfGradientStop : BindableObject
    {
        public static readonly BindableProperty ColorProperty = Bp.Of<SfGradientStop, Color>("Color");
        public static readonly BindableProperty OffsetProperty = Bp.Of<SfGradientStop, double>("Offset");

        public Color Color { get => (Color)GetValue(ColorProperty); set => SetValue(ColorProperty, value); }
        public double Offset { get => (double)GetValue(OffsetProperty); set => SetValue(OffsetProperty, value); }
    }

    public abstract class SfGradientBrush : BindableObject
    {
        public ObservableCollection<SfGradientStop> GradientStops { get; } = new ObservableCollection<SfGradientStop>();
    }

    /// <summary>
    /// This stub keeps only the stops and has no StartPoint or EndPoint, unlike Syncfusion's
    /// SfLinearGradientBrush.
    /// </summary>
    public class SfLinearGradientBrush : SfGradientBrush { }

    public class SfGradientView : View
    {
        public static readonly BindableProperty BackgroundBrushProperty = Bp.Of<SfGradientView, SfGradientBrush>("BackgroundBrush");
        public SfGradientBrush BackgroundBrush { get => (SfGradientBrush)GetValue(BackgroundBrushProperty); set => SetValue(BackgroundBrushProperty, value); }
    }
}

namespace Syncfusion.XForms.Core
{
    // A value per device kind and orientation (Device.Idiom, Xamarin.Essentials' display orientation).
    public abstract class OnPlatformOrientationValue<T> : IMarkupExtension<T>
    {
        public T PhonePortrait { get; set; }
        public T PhoneLandscape { get; set; }
        public T TabletPortrait { get; set; }
        public T TabletLandscape { get; set; }
        public T Desktop { get; set; }

        public T ProvideValue(IServiceProvider serviceProvider)
        {
            var landscape = DeviceDisplay.MainDisplayInfo.Orientation == DisplayOrientation.Landscape;
            if (Device.Idiom == TargetIdiom.Desktop) return Desktop;
            if (Device.Idiom == TargetIdiom.Tablet) return landscape ? TabletLandscape : TabletPortrait;
            return landscape ? PhoneLandscape : PhonePortrait;
        }

        object IMarkupExtension.ProvideValue(IServiceProvider serviceProvider) => ProvideValue(serviceProvider);
    }

    public class OnPlatformOrientationIntValue : OnPlatformOrientationValue<int> { }

    public class OnPlatformOrientationThickness : OnPlatformOrientationValue<Thickness> { }
}
