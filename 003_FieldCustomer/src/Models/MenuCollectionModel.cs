// An item of the home page's drawer menu.
using System.ComponentModel;
using Xamarin.Forms;

namespace FieldCustomer.Models
{
    public class MenuCollectionModel : INotifyPropertyChanged
    {
        private Color fontColor;
        public event PropertyChangedEventHandler PropertyChanged;
        public string MenuItem { get; set; }
        public Color FontColor
        {
            get { return fontColor; }
            // Only FontColor raises PropertyChanged, so a bound label repaints when its color
            // changes; later changes to MenuItem are not pushed to the view.
            set { fontColor = value; PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(FontColor))); }
        }
    }
}
