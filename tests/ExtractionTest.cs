namespace FontsExtractor.Tests
{
    using System;
    using System.IO;
    using System.Linq;
    using System.Reflection;
    using Xunit;
    public class ExtractionTest
    {
        // deck.pptx: slide 1 has text in the theme's body font (DejaVu Sans) and in Noto Sans, which is
        // not installed, and a shape with an empty text body; slide 2 has text in "+mn-lt" (DejaVu Sans)
        // that ends with one character in DejaVu Serif.
        [Fact]
        public void CopiesTheUsedFontsBesideTheDeckAndListsThemInInstallBat()
        {
            string folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(folder);
            string deck = Path.Combine(folder, "deck.pptx");
            File.Copy("deck.pptx", deck);
            Type type = Type.GetType("FontsExtractor.PPTFontsExtractor, FontsExtractor");
            object extractor = Activator.CreateInstance(type, BindingFlags.NonPublic | BindingFlags.Instance, null, new object[] { deck }, null);
            type.GetMethod("ExtractFonts").Invoke(extractor, null);

            string[] files = { "DejaVuSansMono.ttf", "DejaVuSans.ttf", "DejaVuSans-Bold.ttf", "DejaVuSansMono-Bold.ttf", "DejaVuSerif.ttf", "DejaVuSerif-Bold.ttf" };
            string fonts = Path.Combine(folder, "fonts");
            Assert.Equal(files.Select(f => "copy \"" + f + "\" %systemroot%\\fonts\\"), File.ReadAllLines(Path.Combine(fonts, "install.bat")));
            Assert.Equal(files.Concat(new[] { "install.bat" }).OrderBy(f => f), Directory.GetFiles(fonts).Select(Path.GetFileName).OrderBy(f => f));
            string windowsFonts = Path.Combine(Environment.GetEnvironmentVariable("systemroot"), "fonts");
            Assert.All(files, f => Assert.Equal(File.ReadAllBytes(Path.Combine(windowsFonts, f)), File.ReadAllBytes(Path.Combine(fonts, f))));
        }
    }
}
