using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Runtime.CompilerServices;
using Highlighting;
using s4dti;
using s4lo;
using Xunit;

namespace Tests
{
    public class ThemingTests
    {
        private static string ShippedTheme(string name, string file, [CallerFilePath] string here = "")
        {
            return Path.Combine(Path.GetDirectoryName(here), "..", "018_AppTheming", "themes", name, file);
        }

        private static string WriteTheme(string yaml)
        {
            string directory = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            Directory.CreateDirectory(directory);
            new Bitmap(3, 2).Save(Path.Combine(directory, "i.gif"), ImageFormat.Gif);
            File.WriteAllText(Path.Combine(directory, "Theme.yaml"), yaml);
            return Path.Combine(directory, "Theme.yaml");
        }

        [Fact]
        public void YamlThemeGivesItsColoursByName()
        {
            int argb = Color.FromArgb(255, 18, 52, 86).ToArgb();
            var manager = new ThemeManager();
            manager.AddTheme(ThemeLoader.LoadFile(WriteTheme($"name: Plain\ncolors:\n  Grid: 0x{argb:X8}\n  Origin: {argb}\nhi_colors:\n  Pick:\n    none: 0x{argb:X8}\n    locked: 0xFF000000\n")));
            manager.ActivateTheme("Plain");

            Assert.Equal(argb, manager.GetColor("Grid").Color.ToArgb());
            Assert.Equal(argb, manager.GetColor("Origin").Color.ToArgb());
            Assert.Equal(argb, manager.GetColor("Pick").Color.ToArgb());
            Assert.Equal(Color.Black.ToArgb(), manager.GetColor("Pick").Fill[HighlightState.Locked].ToArgb());
            Assert.Same(manager.GetColor("Grid"), manager.GetColor("Grid"));
            Assert.Equal("Color not found in theme: Plain : Gone", Assert.Throws<Exception>(() => manager.GetColor("Gone")).Message);
            Assert.Equal("Name of theme not found.", Assert.Throws<Exception>(() => ThemeLoader.LoadFile(WriteTheme("colors:\n  A: 0x1\n"))).Message);
            Assert.Equal("Failed to read color: A", Assert.Throws<Exception>(() => ThemeLoader.LoadFile(WriteTheme("name: X\ncolors:\n  A: 0xZZ\n"))).Message);
        }

        [Fact]
        public void SwitchingToTheDarkThemeChangesTheSharedPaintsAndTellsListeners()
        {
            ThemeManager.SetThemeLoader(new Licensing.ThemeLoader());
            ThemeManager themes = ThemeManager.CurrentTheme;
            IPaint background = themes.GetColor("Charts_BackroundColor");
            int changes = 0;
            themes.ThemeChanged += () => changes++;

            Assert.Equal(new[] { "Default", "Dark" }, themes.GetThemeNames());
            Assert.False(themes.ActivateTheme("Gone"));
            Assert.Equal(0, changes);
            Assert.True(themes.ActivateTheme("Dark"));
            Assert.Equal(1, changes);
            Assert.Equal(ThemeLoader.LoadFile(ShippedTheme("Dark", "Theme.yaml")).Colors["Charts_BackroundColor"], background.Color);
        }

        [Fact]
        public void SwitchingThemesChangesTheSharedGradientAndImagePaints()
        {
            var manager = new ThemeManager();
            manager.AddTheme(ThemeLoader.LoadFile(WriteTheme("name: A\nimages:\n  I: i.gif\ngradients:\n  G:\n    0: 0xFF000000\n    1: 0xFF000000\n")));
            ThemeLoader second = ThemeLoader.LoadFile(WriteTheme("name: B\nimages:\n  I: i.gif\ngradients:\n  G:\n    0: 0xFFFFFFFF\n    1: 0xFFFFFFFF\n"));
            manager.AddTheme(second);
            manager.ActivateTheme("A");
            IGradientPaint gradient = manager.GetGradient("G");
            IImagePaint image = manager.GetImage("I");

            manager.ActivateTheme("B");
            Assert.Equal(Color.White.ToArgb(), gradient.Gradient.ColorAt(0.5).ToArgb());
            Assert.Same(second.Images["I"], image.Image);
        }

        [Theory]
        [InlineData("Default")]
        [InlineData("Dark")]
        public void ShippedArchiveHoldsWhatItsYamlSays(string name)
        {
            ThemeLoader yaml = ThemeLoader.LoadFile(ShippedTheme(name, "Theme.yaml"));
            ThemeLoader packed = ThemeLoader.Open(ShippedTheme(name, "Theme.dat"), null);

            Assert.Equal(yaml.Name, packed.Name);
            Assert.Equal(yaml.Colors, packed.Colors);
            Assert.Equal(yaml.Images.Keys, packed.Images.Keys);
        }

        [Fact]
        public void PackedArchiveReadsBackWhatWasWritten()
        {
            string path = WriteTheme("name: Packed\nimages:\n  I: i.gif\ncolors:\n  A: 0x80102030\nhi_colors:\n  H:\n    none: 0xFF010203\n    hidden: 0x00000000\n"
                + "gradients:\n  G:\n    0: 0xFF000000\n    1: 0xFFC86432\nhi_gradients:\n  HG:\n    selected:\n      0.5: 0xFF00FF00\n");
            ThemeLoader written = ThemeLoader.LoadFile(path);
            written.Save2(path + ".dat", null);
            ThemeLoader read = ThemeLoader.Open(path + ".dat", null);

            Assert.Equal("Packed", read.Name);
            Assert.Equal(written.Colors, read.Colors);
            Assert.Equal(written.HiColors["H"][HighlightState.Hidden], read.HiColors["H"][HighlightState.Hidden]);
            Assert.Equal(written.HiColors["H"][HighlightState.None], read.HiColors["H"][HighlightState.None]);
            Assert.Equal(written.Gradients["G"].ColorAt(0.3), read.Gradients["G"].ColorAt(0.3));
            Assert.Equal(written.HiGradients["HG"].GetColor(HighlightState.Selected, 0.9), read.HiGradients["HG"].GetColor(HighlightState.Selected, 0.9));
            Assert.Equal(new Size(3, 2), read.Images["I"].Size);
        }

        [Fact]
        public void StoreKeepsASharedObjectSharedAndRefusesAnUnregisteredType()
        {
            RuntimeHelpers.RunClassConstructor(typeof(ThemeLoader).TypeHandle);
            var gradient = new LinearGradient(new[] { Tuple.Create(0.0, Color.Red), Tuple.Create(1.0, Color.Blue) });
            var store = new BinaryStore();
            ColorServices.Write(new Dictionary<string, IGradient> { { "a", gradient }, { "b", gradient } }, store, "g", new SaveState());
            ColorServices.Write(new GradientHighlight(new HighlightGradientDecorator(gradient, new NopHighlightStrategy()), 0.5), store, "u", new SaveState());
            var copy = new BinaryStore();
            copy.S4FileLoadFromByteArray(store.S4FileSaveToByteArray(true), true);

            Dictionary<string, IGradient> read = ColorServices.Read<IGradient>(copy, "g", new LoadState());
            Assert.Same(read["a"], read["b"]);
            Assert.Equal(gradient.ColorAt(0.7), read["a"].ColorAt(0.7));
            Assert.Throws<InvalidDataException>(() => ColorServices.Read(copy, "u", new LoadState()));
        }
    }
}
