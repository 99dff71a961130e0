/*
 * ContentPage subclass that adds a bindable back-button override flag and an Action to run in its
 * place; the flag defaults to false and binds one-way, and this class itself reads neither.
 */
using System;
using Xamarin.Forms;

namespace FieldCustomer.General
{
    public class CoolContentPage : ContentPage
    {
        public static readonly BindableProperty EnableBackButtonOverrideProperty =
            BindableProperty.Create(nameof(EnableBackButtonOverride), typeof(bool),
                typeof(CoolContentPage), false, BindingMode.OneWay);

        public bool EnableBackButtonOverride
        {
            get => (bool) GetValue(EnableBackButtonOverrideProperty);
            set => SetValue(EnableBackButtonOverrideProperty, value);
        }

        public Action CustomBackButtonAction { get; set; }
    }
}
