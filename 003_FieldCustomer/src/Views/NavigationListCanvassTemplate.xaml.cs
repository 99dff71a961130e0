/*
 * A Grid-based view whose layout comes from compiled XAML and which exposes three bindable object
 * properties, ParentBindingContext, ParentElement and ChildElement, so markup can hand outside
 * objects into the template. Each property defaults to null and is stored through the bindable
 * property system rather than in a field.
 */
using FieldCustomer.ViewModels;
using Newtonsoft.Json;
using Syncfusion.SfNumericUpDown.XForms;
using System;

using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;

namespace FieldCustomer.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    [Preserve(AllMembers = true)]
    public partial class NavigationListCanvassTemplate : Grid
    {
        #region Properties




        /// <summary>
        /// OneWay mode means bound values flow from the source into this template, not back;
        /// returnType Object lets any value through unchecked.
        /// </summary>
        public static readonly BindableProperty ParentBindingContextProperty = BindableProperty.Create(propertyName: "ParentBindingContext", returnType: typeof(Object), declaringType: typeof(NavigationListCanvassTemplate), defaultValue: null, defaultBindingMode: BindingMode.OneWay);
        public Object ParentBindingContext
        {
            get
            {
                // Returns the bound or assigned value, or null when neither is present.
                return GetValue(ParentBindingContextProperty);
            }

            set
            {
                SetValue(ParentBindingContextProperty, value);
            }
        }

        /// <summary>
        /// Registered like ParentBindingContext: null default, OneWay, any object accepted.
        /// </summary>
        public static readonly BindableProperty ParentElementProperty = BindableProperty.Create(propertyName: "ParentElement", returnType: typeof(Object), declaringType: typeof(NavigationListCanvassTemplate), defaultValue: null, defaultBindingMode: BindingMode.OneWay);
        public Object ParentElement
        {
            get
            {
                return GetValue(ParentElementProperty);
            }

            set
            {
                SetValue(ParentElementProperty, value);
            }
        }

        /// <summary>
        /// Same registration pattern; nothing shown here reads these values.
        /// </summary>
        public static readonly BindableProperty ChildElementProperty = BindableProperty.Create(propertyName: "ChildElement", returnType: typeof(Object), declaringType: typeof(NavigationListCanvassTemplate), defaultValue: null, defaultBindingMode: BindingMode.OneWay);
        public Object ChildElement
        {
            get
            {
                return GetValue(ChildElementProperty);
            }

            set
            {
                SetValue(ChildElementProperty, value);
            }
        }
        #endregion
        #region Fields
        #endregion
        #region Constructors

        public NavigationListCanvassTemplate()
        {

            // Builds the child elements declared in the XAML; named elements exist only after this
            // call.
            InitializeComponent();
        }

        void Handle_ValueChanged(object sender, ValueEventArgs e)
        {
        }

        #endregion
    }
}
