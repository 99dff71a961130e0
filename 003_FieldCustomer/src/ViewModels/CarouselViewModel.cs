// The flyers of the home page: the PDFs of LOCANDINE in the locandine folder, within their PERIODOVOLANTINI period, shown by their image.
using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using Xamarin.Forms;
using FieldCustomer.General;
using FieldCustomer.Models;
using FieldCustomer.Views;

namespace FieldCustomer.ViewModels
{
    public class CarouselViewModel
    {
        /// <summary>
        /// Folder where the PDFs are checked and the .jpg preview paths are built.
        /// </summary>
        private string sdirlocandine = Path.Combine(App.MyApplication.DirApplication, "locandine");
        public ObservableCollection<PdfModel> CarouselCollection { get; set; }
        public int ItemSelected { get; set; }

        public CarouselViewModel()
        {
            CarouselCollection = new ObservableCollection<PdfModel>();
            // Periods are read once before the loop and matched to flyers by trimmed file name.
            var periodi = App.myDB._database.QueryAsync<PERIODOVOLANTINI>("SELECT * FROM PERIODOVOLANTINI").Result;
            foreach (LOCANDINE loc in App.myDB._database.QueryAsync<LOCANDINE>("SELECT * FROM LOCANDINE order by Data_Inserimento").Result)
            {
                string sfile = loc.nomefile.Trim();
                // Skips rows that are not PDFs, in any letter case, or whose file is absent from
                // the folder.
                if (Path.GetExtension(sfile).ToUpper() != ".PDF" || !File.Exists(Path.Combine(sdirlocandine, sfile)))
                    continue;
                // A flyer without period rows is kept; one with rows is kept only if today lies
                // within some DAL–AL range, bounds included.
                if (periodi.Any(ee => ee.NOMEFILE == sfile) && !periodi.Any(ee => ee.NOMEFILE == sfile && ee.DAL <= DateTime.Today && ee.AL >= DateTime.Today))
                    continue;
                // For example promo.pdf gets the preview path locandine/promo.jpg.
                CarouselCollection.Add(new PdfModel { Name = sfile, ImageName = Path.Combine(sdirlocandine, Path.ChangeExtension(sfile, ".jpg")) });
            }
        }

        /// <summary>
        /// Turns a preview path back into its PDF name, e.g. locandine/promo.jpg gives promo.pdf
        /// for ViewPDF.
        /// </summary>
        public string GetPdfName(string simage)
        {
            return Path.ChangeExtension(Path.GetFileName(simage), ".pdf");
        }

        public void ViewPDF(string sfile)
        {
            ((NavigationPage)Application.Current.MainPage).Navigation.PushAsync(new PdfViewer(Path.Combine(sdirlocandine, sfile), false, 0), false);
        }

        public void Dispose_Carousel()
        {
            CarouselCollection.Clear();
        }
    }
}
