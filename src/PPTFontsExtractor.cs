/*
 * Collects the fonts used by a chosen PowerPoint presentation and copies their files into a
 * "fonts" folder beside it, together with a batch script that copies them back into a system fonts
 * folder. ExtractFonts runs the steps in a fixed order because each fills a list the next reads:
 * font names come from the text of every slide's shapes, and file names come from the registry's
 * font table. The copy step and the script both walk the resulting file-name list.
 */
namespace FontsExtractor
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows.Forms;
    using System.IO;
    using Microsoft.Office.Interop.PowerPoint;
    using Microsoft.Win32;
    using MsoTriState = Microsoft.Office.Core.MsoTriState;
    class PPTFontsExtractor
    {
        private PPTFontsExtractor(string fileName)
        {
            _fileName = fileName;
            // The fonts folder is created beside the presentation, at the path before the last
            // directory separator.
            int i = fileName.LastIndexOf(Path.DirectorySeparatorChar);
            _path = fileName.Substring(0, i);
            _fontOutputPath = _path + "\\fonts";
            Directory.CreateDirectory(_fontOutputPath);
        }
        public void ExtractFonts()
        {
            Console.WriteLine("parsing fonts...");
            GetAllUsedFontNames();
            GetCorrespondingFontFiles();
            Console.WriteLine("extracting fonts...");
            ExportFontFilesOut();
            Console.WriteLine("generating intalling script...");
            GenerateInstallingScript();
        }
        private void ExportFontFilesOut()
        {
            string systemFontDir = Environment.GetEnvironmentVariable("systemroot") + "\\fonts";
            // Each file is taken from %systemroot%\fonts under its registry file name, and an
            // earlier copy in the output folder is overwritten.
            _fontFileNames.ForEach(s => { File.Copy(systemFontDir + '\\' + s, _fontOutputPath + '\\' + s, true); });
        }
        private void GenerateInstallingScript()
        {
            StreamWriter writer = File.CreateText(_fontOutputPath + "\\install.bat");
            // The quoted file names carry no folder, so the script finds the fonts only when it
            // runs with the fonts folder as its current directory.
            _fontFileNames.ForEach(s => { writer.WriteLine("copy \"" + s + "\" %systemroot%\\fonts\\"); });
            writer.Close();
        }
        private void GetCorrespondingFontFiles()
        {
            RegistryKey registry = Registry.LocalMachine.OpenSubKey("Software\\Microsoft\\Windows NT\\CurrentVersion\\Fonts");
            // All value names and their file-name data are read into a list before the key is
            // closed.
            List<KeyValuePair<String, String>> valuePairs = registry.GetValueNames().Select(s => { return new KeyValuePair<String, String>(s, (String)registry.GetValue(s)); }).ToList();
            registry.Close();
            foreach (string fontName in _fontNames)
            {
                // Matching is by substring, so "Arial" also matches a value named "Arial Black
                // (TrueType)". One font name can add several files, and overlapping names can add
                // the same file twice.
                _fontFileNames.AddRange(valuePairs.FindAll(p => p.Key.Contains(fontName)).Select(p => p.Value));
            }
        }
        private void GetAllUsedFontNames()
        {
            Microsoft.Office.Interop.PowerPoint.Application app = new ApplicationClass();
            // The presentation opens read-only, untitled and without a window.
            Presentation prs = app.Presentations.Open2007(_fileName, MsoTriState.msoTrue, MsoTriState.msoTrue, MsoTriState.msoFalse, MsoTriState.msoFalse);
            foreach (Slide slide in prs.Slides)
            {
                foreach (Shape shape in slide.Shapes)
                {
                    if (shape.HasTextFrame == MsoTriState.msoTrue && shape.TextFrame.HasText == MsoTriState.msoTrue)
                    {
                        var range = shape.TextFrame.TextRange;
                        // TextRange.Characters is 1-based, so a range of length 3 is read as
                        // Characters(1,1), (2,1) and (3,1), one character at a time.
                        for (int i = 0; i < range.Length; ++i)
                        {
                            var font = range.Characters(i + 1, 1).Font;
                            // Each distinct font name is kept once, in the order it is first met.
                            if (!_fontNames.Contains(font.Name))
                            {
                                _fontNames.Add(font.Name);
                            }
                        }
                    }
                }
            }
            prs.Close();
            app.Quit();
        }
        /// <summary>
        /// The file dialog needs a single-threaded apartment.
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            OpenFileDialog openDialog = new OpenFileDialog();
            if (openDialog.ShowDialog() == DialogResult.OK)
            {

                PPTFontsExtractor extractor = new PPTFontsExtractor(openDialog.FileName);
                extractor.ExtractFonts();
            }
        }

        private List<string> _fontNames = new List<string>();
        private List<string> _fontFileNames = new List<string>();
        private string _fileName;
        private string _path;
        private string _fontOutputPath;
    }
}
