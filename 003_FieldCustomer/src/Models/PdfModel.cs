// An image item of the home page: a flyer of the carousel (Name = its PDF) or a macro-category of the brand list (MovieName, MovieYear = code).
namespace FieldCustomer.Models
{
    public class PdfModel
    {
        public string Name { get; set; }
        public string ImageName { get; set; }
        public string MovieName { get; set; }
        public string MovieYear { get; set; }
    }
}
