/*
 * Stand-in for Microsoft's ReportViewer (Microsoft.Reporting.WinForms), which is not served: a plain renderer
 * with the members the program calls. LocalReport reads the report definition (RDL) it is given and refuses a
 * parameter that the definition does not declare. Render gives a plain document of the report, with no layout:
 * its title (DisplayName) and the fixed texts of its text boxes, each parameter, and the rows of each data
 * source, written as a PDF (PDFsharp, Windows-1252 text). ReportViewer.PrintDialog hands that document to the
 * printing that Windows Forms offers, or, where the environment setting REPORTVIEWER_PRINT_FILE names a file,
 * writes it there as text.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Drawing.Printing;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using PdfSharp.Drawing;
using PdfSharp.Fonts;
using PdfSharp.Pdf;

namespace Microsoft.Reporting.WinForms
{
    public enum ProcessingMode
    {
        Local,
        Remote
    }

    public class Warning
    {
        public string Message { get; set; }
    }

    public class ReportParameter
    {
        public ReportParameter(string name, string value)
        {
            Name = name;
            Value = value;
        }

        public string Name { get; private set; }
        public string Value { get; private set; }
    }

    public class ReportDataSource
    {
        public ReportDataSource(string name, object value)
        {
            Name = name;
            Value = value;
        }

        public string Name { get; private set; }
        public object Value { get; private set; }
    }

    public class RenderingCompleteEventArgs : EventArgs
    {
        public RenderingCompleteEventArgs(Exception exception)
        {
            Exception = exception;
        }

        public Exception Exception { get; private set; }
    }

    public class LocalReport
    {
        private static readonly object _fonts = new object();
        private XDocument _definition;
        private readonly List<ReportParameter> _parameters = new List<ReportParameter>();

        public LocalReport()
        {
            DataSources = new Collection<ReportDataSource>();
        }

        public Collection<ReportDataSource> DataSources { get; private set; }
        public string DisplayName { get; set; }
        public bool EnableExternalImages { get; set; }

        public void LoadReportDefinition(Stream definition)
        {
            _definition = XDocument.Load(definition);
            _parameters.Clear();
        }

        public void SetParameters(ReportParameter parameter)
        {
            if (!Elements("ReportParameter").Any(p => (string)p.Attribute("Name") == parameter.Name))
                throw new ArgumentException(string.Format("The report parameter '{0}' is not declared in the report definition.", parameter.Name));
            _parameters.RemoveAll(p => p.Name == parameter.Name);
            _parameters.Add(parameter);
        }

        public byte[] Render(string format, string deviceInfo, out string mimeType, out string encoding,
            out string fileNameExtension, out string[] streams, out Warning[] warnings)
        {
            if (!string.Equals(format, "PDF", StringComparison.OrdinalIgnoreCase))
                throw new NotSupportedException(string.Format("Rendering to '{0}' is not supported.", format));

            mimeType = "application/pdf";
            encoding = null;
            fileNameExtension = "pdf";
            streams = new string[0];
            warnings = new Warning[0];
            return ToPdf(Document());
        }

        /// <summary>
        /// The report as lines of text: title and texts, parameters, then the rows of each data source
        /// </summary>
        internal IList<string> Document()
        {
            var lines = new List<string>();
            if (!string.IsNullOrEmpty(DisplayName)) lines.Add(DisplayName);
            lines.AddRange(Elements("Textbox").SelectMany(t => t.Elements().Where(e => e.Name.LocalName == "Value"))
                .Select(v => v.Value).Where(v => !v.StartsWith("=")));
            lines.Add(string.Empty);
            lines.AddRange(_parameters.Select(p => p.Name + ": " + p.Value));
            foreach (var source in DataSources.GroupBy(s => s.Name).Select(g => g.First()))
            {
                lines.Add(string.Empty);
                lines.Add(source.Name);
                foreach (var row in (source.Value as IEnumerable ?? new object[0]))
                {
                    lines.Add(string.Join("; ", row.GetType().GetProperties().Where(p => p.CanRead && p.PropertyType != typeof(byte[]))
                        .Select(p => p.Name + ": " + p.GetValue(row, null))));
                }
            }
            return lines;
        }

        private IEnumerable<XElement> Elements(string name)
        {
            if (_definition == null) throw new InvalidOperationException("No report definition is loaded.");
            return _definition.Descendants().Where(e => e.Name.LocalName == name);
        }

        private static byte[] ToPdf(IList<string> lines)
        {
            lock (_fonts)
            {
                if (GlobalFontSettings.FontResolver == null)
                    GlobalFontSettings.FontResolver = new PdfSharp.Snippets.Font.FailsafeFontResolver();
            }
            var document = new PdfDocument();
            document.Options.CompressContentStreams = false;
            var font = new XFont("Arial", 9, XFontStyleEx.Regular, new XPdfFontOptions(PdfFontEncoding.WinAnsi));
            const int linesPerPage = 60;
            for (var first = 0; first < Math.Max(lines.Count, 1); first += linesPerPage)
            {
                using (var graphics = XGraphics.FromPdfPage(document.AddPage()))
                {
                    var y = 40.0;
                    foreach (var line in lines.Skip(first).Take(linesPerPage))
                    {
                        graphics.DrawString(line, font, XBrushes.Black, 40, y);
                        y += 12;
                    }
                }
            }
            using (var stream = new MemoryStream())
            {
                document.Save(stream);
                return stream.ToArray();
            }
        }
    }

    public class ReportViewer
    {
        public const string PrintFileSetting = "REPORTVIEWER_PRINT_FILE";

        public ReportViewer()
        {
            LocalReport = new LocalReport();
        }

        public ProcessingMode ProcessingMode { get; set; }
        public LocalReport LocalReport { get; private set; }

        public event EventHandler<RenderingCompleteEventArgs> RenderingComplete;

        /// <summary>
        /// Renders the report and tells when it is done, with the error if rendering failed
        /// </summary>
        public void RefreshReport()
        {
            Exception error = null;
            try
            {
                LocalReport.Document();
            }
            catch (Exception e)
            {
                error = e;
            }
            if (RenderingComplete != null) RenderingComplete(this, new RenderingCompleteEventArgs(error));
        }

        public void PrintDialog()
        {
            var lines = LocalReport.Document();
            var file = Environment.GetEnvironmentVariable(PrintFileSetting);
            if (!string.IsNullOrEmpty(file))
            {
                File.WriteAllLines(file, lines);
                return;
            }

            using (var printing = new PrintDocument { DocumentName = LocalReport.DisplayName })
            using (var dialog = new System.Windows.Forms.PrintDialog { Document = printing })
            {
                if (dialog.ShowDialog() != System.Windows.Forms.DialogResult.OK) return;
                var next = 0;
                printing.PrintPage += (sender, e) =>
                {
                    using (var font = new Font(FontFamily.GenericSansSerif, 9))
                    {
                        float y = e.MarginBounds.Top;
                        while (next < lines.Count && y + font.Height <= e.MarginBounds.Bottom)
                        {
                            e.Graphics.DrawString(lines[next++], font, Brushes.Black, e.MarginBounds.Left, y);
                            y += font.Height;
                        }
                    }
                    e.HasMorePages = next < lines.Count;
                };
                printing.Print();
            }
        }
    }
}
