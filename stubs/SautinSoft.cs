// Stands in for SautinSoft PdfFocus and SautinSoft.Document (DocumentCore), which no registry here serves.
// Text comes out of PDF files with PdfPig and out of DOCX files with DocumentFormat.OpenXml.
using System.Text;

using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Wordprocessing;

using UglyToad.PdfPig;

namespace SautinSoft
{
    /// <summary>
    /// Reads the text of a PDF file.
    /// </summary>
    public class PdfFocus
    {
        #region --Fields--

        private string _text = string.Empty;

        #endregion

        /// <summary>
        /// The number of pages of the open PDF (0 when none is open).
        /// </summary>
        public int PageCount { get; private set; }

        /// <summary>
        /// Accepts any key; nothing is checked or kept.
        /// </summary>
        public static void SetLicense(string key)
        {
        }

        /// <summary>
        /// Opens a PDF file, counts its pages and reads the text of every page, one after another.
        /// </summary>
        public void OpenPdf(string path)
        {
            using var pdf = PdfDocument.Open(path);
            PageCount = pdf.NumberOfPages;
            var text = new StringBuilder();
            foreach (var page in pdf.GetPages())
            {
                text.AppendLine(page.Text);
            }
            _text = text.ToString();
        }

        /// <summary>
        /// The text of the open PDF (empty when none is open).
        /// </summary>
        public string ToText()
        {
            return _text;
        }
    }
}

namespace SautinSoft.Document
{
    /// <summary>
    /// A loaded word-processing document.
    /// </summary>
    public class DocumentCore
    {
        private DocumentCore(ContentRange content)
        {
            Content = content;
        }

        /// <summary>
        /// The document's content; its string form is the plain text.
        /// </summary>
        public ContentRange Content { get; }

        /// <summary>
        /// Loads a DOCX file; its paragraphs become lines of text.
        /// </summary>
        public static DocumentCore Load(string path)
        {
            using var doc = WordprocessingDocument.Open(path, false);
            var body = doc.MainDocumentPart?.Document?.Body;
            var lines = body?.Descendants<Paragraph>().Select(p => p.InnerText) ?? Enumerable.Empty<string>();
            return new DocumentCore(new ContentRange(string.Join("\r\n", lines)));
        }
    }

    /// <summary>
    /// The text of a document.
    /// </summary>
    public class ContentRange
    {
        private readonly string _text;

        internal ContentRange(string text)
        {
            _text = text;
        }

        public override string ToString() => _text;
    }
}
