// Stand-in for PowerPoint and its interop assemblies, which can't be had here: Open2007 reads the
// .pptx (a zip of Open XML parts) itself, and gives each character of the slides' text runs its font.
namespace Microsoft.Office.Core
{
    public enum MsoTriState { msoTrue = -1, msoFalse = 0 }
}
namespace Microsoft.Office.Interop.PowerPoint
{
    using System.Collections.Generic;
    using System.IO.Compression;
    using System.Linq;
    using System.Text.RegularExpressions;
    using System.Xml.Linq;
    using Microsoft.Office.Core;
    public class Application
    {
        public Presentations Presentations = new Presentations();
        /// <summary>
        /// Does nothing in this stub, unlike PowerPoint, which closes the application.
        /// </summary>
        public void Quit() { }
    }
    public class ApplicationClass : Application { }
    public class Presentations
    {
        /// <summary>
        /// The four MsoTriState arguments are ignored in this stub, unlike PowerPoint, which
        /// honours them when opening.
        /// </summary>
        public Presentation Open2007(string fileName, MsoTriState readOnly, MsoTriState untitled, MsoTriState withWindow, MsoTriState openAndRepair)
        {
            var prs = new Presentation();
            using (ZipArchive zip = ZipFile.OpenRead(fileName))
            {
                XElement scheme = XDocument.Load(zip.GetEntry("ppt/theme/theme1.xml").Open()).Descendants(A + "fontScheme").First();
                var slides = zip.Entries.Where(e => Regex.IsMatch(e.FullName, @"^ppt/slides/slide\d+\.xml$"));
                foreach (ZipArchiveEntry entry in slides.OrderBy(e => int.Parse(Regex.Match(e.FullName, @"\d+").Value)))
                {
                    var slide = new Slide();
                    // Only p:sp shapes directly under the tree are listed here, while PowerPoint's
                    // Shapes collection also holds pictures, groups and other shapes.
                    foreach (XElement sp in XDocument.Load(entry.Open()).Descendants(P + "spTree").First().Elements(P + "sp"))
                    {
                        // Each character of a run has the run's font.
                        List<string> fonts = sp.Descendants(A + "r").SelectMany(r => Enumerable.Repeat(FontOf(r, scheme), ((string)r.Element(A + "t") ?? "").Length)).ToList();
                        var frame = new TextFrame { HasText = Tri(fonts.Count > 0), TextRange = new TextRange(fonts) };
                        slide.Shapes.Add(new Shape { HasTextFrame = Tri(sp.Element(P + "txBody") != null), TextFrame = frame });
                    }
                    prs.Slides.Add(slide);
                }
            }
            return prs;
        }
        // A run that names no typeface, or a theme font, has the theme's minor (body) or major (heading) font.
        private static string FontOf(XElement run, XElement scheme)
        {
            string face = (string)run.Element(A + "rPr")?.Element(A + "latin")?.Attribute("typeface");
            if (face != null && face != "+mn-lt" && face != "+mj-lt")
            {
                return face;
            }
            return (string)scheme.Element(A + (face == "+mj-lt" ? "majorFont" : "minorFont")).Element(A + "latin").Attribute("typeface");
        }
        private static MsoTriState Tri(bool value) => value ? MsoTriState.msoTrue : MsoTriState.msoFalse;
        private static readonly XNamespace A = "http://schemas.openxmlformats.org/drawingml/2006/main";
        private static readonly XNamespace P = "http://schemas.openxmlformats.org/presentationml/2006/main";
    }
    public class Presentation
    {
        public List<Slide> Slides = new List<Slide>();
        /// <summary>
        /// Does nothing in this stub, unlike PowerPoint, which closes the presentation.
        /// </summary>
        public void Close() { }
    }
    public class Slide
    {
        public List<Shape> Shapes = new List<Shape>();
    }
    public class Shape
    {
        public MsoTriState HasTextFrame;
        public TextFrame TextFrame;
    }
    public class TextFrame
    {
        public MsoTriState HasText;
        public TextRange TextRange;
    }
    public class TextRange
    {
        public TextRange(List<string> fonts) { _fonts = fonts; }
        public int Length => _fonts.Count;
        // Counts from 1, as PowerPoint's does.
        public TextRange Characters(int start, int length) => new TextRange(_fonts.GetRange(start - 1, length));
        public Font Font => new Font { Name = _fonts[0] };
        private List<string> _fonts;
    }
    public class Font
    {
        public string Name;
    }
}
