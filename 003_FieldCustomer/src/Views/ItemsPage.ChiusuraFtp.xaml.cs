/*
 * Builds the list page: each item is drawn as a bordered shadow frame holding a
 * NavigationListTemplate, and the list's popup gets a two-button footer. "No" only closes the
 * popup. "Si" closes it and, when the FTP instance reports a connection, checks a remote file and
 * the first local database record; when both are present it calls DeleteFileAspx. It then ends the
 * process whether or not that step succeeded, since exceptions there are caught.
 */
using FieldCustomer.ClasseService;
using FieldCustomer.Controls;
using FieldCustomer.General;
using Syncfusion.XForms.Buttons;
using System;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace FieldCustomer.Views
{
    public partial class ItemsPage : CoolContentPage
	{

		public ItemsPage()
        {
            InitializeComponent();
			this.BackgroundColor = Color.FromHex("#d2d7df");
            // The factory runs for each cell, so every row gets its own frame and template
            // instance.
            listView.ItemTemplate = new DataTemplate(() =>
            {
            StackLayout layout = new StackLayout() { };
			var stackFrame = new CustomShadowFrame()
            {
				Margin = new Thickness(4),
				Padding = 0,
                BorderWidth = 1,
                CornerRadius = 4,
                HasShadow = true,
				HorizontalOptions=LayoutOptions.FillAndExpand,
				VerticalOptions=LayoutOptions.FillAndExpand,
                Content = new NavigationListTemplate()
            };
            // Dynamic resources keep the frame's colors tied to the "Gray-White" resource, so the
            // colors follow it if it is replaced at runtime.
            stackFrame.SetDynamicResource(VisualElement.BackgroundColorProperty, "Gray-White");
            stackFrame.SetDynamicResource(Frame.BorderColorProperty, "Gray-White");
			layout.Children.Add(stackFrame);
            ViewCell viewCell = new ViewCell { View = layout };
            return viewCell;
            });
            listView.PopupView.FooterTemplate = new DataTemplate(() =>
            {
                StackLayout footer = new StackLayout()
                {
                    Orientation = StackOrientation.Horizontal,
                    Padding = new Thickness(0, 5, 0, 5)
                };
                // If either resource key is missing, FindResource returns null and the button
                // keeps its default font or style.
                var acceptButton = new SfButton()
                {
                    WidthRequest = 120,
                    HorizontalOptions = LayoutOptions.CenterAndExpand,
                    CornerRadius = new Thickness(10),
                    FontFamily = FindResource("Montserrat-SemiBold") as string,
                    Style = FindResource("SfGradientButtonStyle") as Style,
                    Text = " Si "
                };
                acceptButton.Clicked += Close_Window;
                footer.Children.Add(acceptButton);
                var declineButton = new SfButton()
                {
                    WidthRequest = 120,
                    HorizontalOptions = LayoutOptions.CenterAndExpand,
                    CornerRadius = new Thickness(10),
                    FontFamily = FindResource("Montserrat-SemiBold") as string,
                    Style = FindResource("SfGradientButtonStyle") as Style,
                    Text = "No"
                };
                declineButton.Clicked += Close_Popup;
                footer.Children.Add(declineButton);
                return footer;
            });
        }

        /// <summary>
        /// Page resources are searched before application resources, so a page-level entry
        /// overrides an app-wide one with the same key; null means neither has it.
        /// </summary>
        private object FindResource(string key)
        {
            object value;
            if (this.Resources != null && this.Resources.TryGetValue(key, out value))
                return value;
            if (Application.Current != null && Application.Current.Resources != null && Application.Current.Resources.TryGetValue(key, out value))
                return value;
            return null;
        }

          private async void Close_Popup(object sender, EventArgs e)
        {
            this.listView.PopupView.IsOpen = false;
        }

		/// <summary>
		/// The popup is closed first, then the FTP step runs, and the process is ended last on
		/// every path.
		/// </summary>
		async void Close_Window(object sender, EventArgs e)
        {
            this.listView.PopupView.IsOpen = false;
            if (RebexFtp.FTpInstance().Connected == true)
             {
               try
               {

                bool ExisteRemoto;
                // The remote path is built as a backslash, the consigna user, another backslash,
                // then the data file name.
                ExisteRemoto = RebexFtp.FTpInstance().ExisteArchivo(@"\" + ClasseServicio.config.UserConsigna + @"\" + HelperData.NombreArchivoDatos);
                // First() throws when the table is empty; the catch below absorbs that, so
                // shutdown still happens.
                DataItem Item = App.Database.GetDataByIdSync(SQL.ConsultarTodoSinTask().ToList().First().Id);

                  if (ExisteRemoto == false || Item == null)
                  {


                  }
                  else
                  {
                     string pathdata;
                    // This path uses a different file-name field than the one checked above. The
                    // checked name is passed separately as the second argument.
                    pathdata = @"\" + ClasseServicio.config.UserConsigna + @"\" + Helper.NombreArchivoDatosConsigna;

                    // Awaiting here keeps the process alive until the delete call completes.
                    await RebexFtp.FTpInstance().DeleteFileAspx(pathdata, HelperData.NombreArchivoDatos);
                  }
               }
               catch (Exception ex)
               {
                   
               }
            }
            // CloseMainWindow asks the main window to close, and Kill then ends the process
            // without waiting for it.
            System.Diagnostics.Process.GetCurrentProcess().CloseMainWindow();
            System.Diagnostics.Process.GetCurrentProcess().Kill();
        }

    }
}
