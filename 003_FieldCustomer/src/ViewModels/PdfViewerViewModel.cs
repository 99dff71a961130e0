// The document PdfViewer shows: the PDF file opened as a stream.
using System.IO;

namespace FieldCustomer.ViewModels
{
    public class PdfViewerViewModel
    {
        public Stream m_pdfDocumentStream;

        public Stream PdfDocumentStream
        {
            get { return m_pdfDocumentStream; }
        }

        public PdfViewerViewModel(string snamefile, bool asset)
        {
            m_pdfDocumentStream = File.OpenRead(snamefile);
        }
    }
}
