/*
 * Shows a PDF in a Syncfusion viewer bound to a PdfViewerViewModel and lets the user share that
 * file through the platform share sheet. The constructor builds the view model from the file name.
 * AsyncOpenMail closes the view model's document stream, then passes the same file name to
 * Share.RequestAsync.
 */
using System;

using Xamarin.Forms;
using Xamarin.Essentials;
using Xamarin.Forms.Xaml;
using FieldCustomer.ViewModels;
using Syncfusion.SfPdfViewer.XForms;
using System.IO;

namespace FieldCustomer.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PdfViewer : ContentPage
    {
        string sFile;
        int NumeroOrdine;
        PdfViewerViewModel pdfview;
        public PdfViewer(string snamefile,bool asset, int _numeroOrdine)
        {
            InitializeComponent();
            // The asset argument is overwritten here, so the view model always receives false
            // whatever the caller passed.
            asset = false;
            pdfview = new PdfViewerViewModel(snamefile, asset);
            this.sFile = snamefile;
            this.pdfViewerControl.BindingContext = pdfview;
            this.NumeroOrdine = _numeroOrdine;

        }

        async void AsyncOpenMail(object sender, EventArgs args)
        {
            pdfview.m_pdfDocumentStream.Close();
            // The share request takes its title from the page and its file from sFile, the same
            // name given to the view model.
            var req = new ShareFileRequest()
            {
                Title = this.Title,

                File = new ShareFile(sFile)
            };
            await Share.RequestAsync(req);
        }

    }
}
