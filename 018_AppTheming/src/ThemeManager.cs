using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using S4.Core;
using Highlighting;

namespace s4dti
{
	/// <summary>
	/// Hands out one cached paint per name, so callers share the object and see it change when
	/// another theme is activated.
	/// </summary>
	public class ThemeManager : IPaintFactory
	{
		/// <summary>
		/// Project-wide notifications that the loudspeaker editor listens to (static, so a listener
		/// unsubscribes when it is disposed).
		/// </summary>
		public static class ProjectEvents
		{
#pragma warning disable 67 // nothing in the tree raises it yet
			public static event Action LoudspeakersSelectedChanged;
#pragma warning restore 67
		}

		private readonly Dictionary<string, ThemeLoader> themes = new Dictionary<string, ThemeLoader>();
		private readonly Dictionary<string, MutableSolidPaint> colorPaints = new Dictionary<string, MutableSolidPaint>();
		private readonly Dictionary<string, FillPaint> fillPaints = new Dictionary<string, FillPaint>();
		private readonly Dictionary<string, ImagePaint> imagePaints = new Dictionary<string, ImagePaint>();
		private readonly Dictionary<string, HiImagePaint> hiImagePaints = new Dictionary<string, HiImagePaint>();
		private readonly Dictionary<string, GradientPaint> gradientPaints = new Dictionary<string, GradientPaint>();
		private readonly Dictionary<string, HiGradientPaint> hiGradientPaints = new Dictionary<string, HiGradientPaint>();
		private readonly object syncRoot = new object();
		private ThemeLoader activeTheme;

		/// <summary>
		/// The themes shipped beside the program (themes\&lt;name&gt;\Theme.dat), in the order that the
		/// theme menu indexes them: the default theme first, the dark theme second.
		/// </summary>
		private static readonly string[] ShippedThemes = { "Default", "Dark" };
		private static Licensing.ISymbolResolver themeLoader;
		private static ThemeManager currentTheme;

		/// <summary>
		/// The program's theme manager: on first use it loads the shipped themes through the loader
		/// given to SetThemeLoader and activates the first.
		/// </summary>
		public static ThemeManager CurrentTheme
		{
			get
			{
				if (currentTheme == null)
				{
					ThemeManager manager = new ThemeManager();
					foreach (string name in ShippedThemes)
					{
						manager.AddTheme(themeLoader.LoadTheme(name));
					}
					manager.ActivateTheme(manager.GetThemeNames().First());
					currentTheme = manager;
				}
				return currentTheme;
			}
		}

		/// <summary>
		/// The first shipped theme (the default one), loaded afresh through the loader.
		/// </summary>
		public static ThemeLoader GetFirstTheme()
		{
			return themeLoader.LoadTheme(ShippedThemes[0]);
		}

		public static void SetThemeLoader(Licensing.ISymbolResolver loader)
		{
			themeLoader = loader;
		}

		/// <summary>
		/// Drops the program's theme manager (StaticState.ResetAll); the next CurrentTheme loads the
		/// themes again through the loader.
		/// </summary>
		public static void ReinitializeState()
		{
			currentTheme = null;
		}

		public event Action ThemeChanged;

		public event Action<List<long>> ThemeIdsChanged;

		public void AddTheme(ThemeLoader theme)
		{
			themes.Add(theme.Name, theme);
		}

		public bool RemoveTheme(string name)
		{
			if (!themes.ContainsKey(name))
			{
				return false;
			}
			// Removing the active theme moves to the first other theme, or to null when it was the
			// last one; listeners are told before the entry is removed.
			if (activeTheme != null && activeTheme.Name == name)
			{
				if (themes.Count == 1)
				{
					activeTheme = null;
				}
				else
				{
					// Dictionary order decides which theme becomes active here.
					ApplyTheme(themes.Values.First((ThemeLoader theme) => theme.Name != name));
				}
				EventRaiser.Raise(ThemeChanged);
			}
			themes.Remove(name);
			return true;
		}

		public bool ActivateTheme(string name)
		{
			bool result = false;
			// The lock covers only the swap; ThemeChanged is raised outside it, so handlers may
			// call GetColor without holding syncRoot.
			lock (syncRoot)
			{
				if (themes.ContainsKey(name))
				{
					ApplyTheme(themes[name]);
					result = true;
				}
			}
			if (result)
			{
				EventRaiser.Raise(ThemeChanged);
			}
			return result;
		}

		public ICollection<string> GetThemeNames()
		{
			List<string> list = new List<string>();
			foreach (string key in themes.Keys)
			{
				list.Add(key);
			}
			return list;
		}

		public IPaint GetColor(string name)
		{
			// activeTheme must be set before this is called; with no active theme it is null and
			// the lookup throws.
			lock (syncRoot)
			{
				// Plain colours are tried before fills, so a name defined in both always resolves
				// to the colour.
				MutableSolidPaint val = GetOrCreate(name, activeTheme.Colors, colorPaints, (Color color) => new MutableSolidPaint(color));
				if (val != null)
				{
					return val;
				}
				FillPaint val2 = GetOrCreate(name, activeTheme.HiColors, fillPaints, (IStateColors fill) => new FillPaint(fill));
				if (val2 != null)
				{
					return val2;
				}
				throw new Exception("Color not found in theme: " + activeTheme.Name + " : " + name);
			}
		}

		/// <summary>
		/// The paint of segment (input channel) index, counted from 0: the theme's colours Segment_1 ...
		/// Segment_n in turn, from Segment_1 again after the last.
		/// </summary>
		public static IPaint GetOrCreateSegment(int index, ThemeManager theme)
		{
			lock (theme.syncRoot)
			{
				int count = theme.activeTheme.Colors.Keys.Count(name => name.StartsWith("Segment_"));
				return theme.GetColor("Segment_" + (index % count + 1));
			}
		}

		public IGradientPaint GetGradient(string name)
		{
			lock (syncRoot)
			{
				GradientPaint val = GetOrCreate(name, activeTheme.Gradients, gradientPaints, (IGradient gradient) => new GradientPaint(gradient));
				if (val != null)
				{
					return val;
				}
				HiGradientPaint val2 = GetOrCreate(name, activeTheme.HiGradients, hiGradientPaints, (IHighlightColorSource gradientStop) => new HiGradientPaint(gradientStop));
				if (val2 != null)
				{
					return val2;
				}
			}
			throw new Exception("Theme Gradient not found: " + name);
		}

		public IImagePaint GetImage(string name)
		{
			lock (syncRoot)
			{
				ImagePaint val = GetOrCreate(name, activeTheme.Images, imagePaints, (Image image) => new ImagePaint(image));
				if (val != null)
				{
					return val;
				}
				HiImagePaint val2 = GetOrCreate(name, activeTheme.HiImages, hiImagePaints, (IStateImages highlightImage) => new HiImagePaint(highlightImage));
				if (val2 != null)
				{
					return val2;
				}
			}
			throw new Exception("Theme image not found: " + name);
		}

		private void ApplyTheme(ThemeLoader theme)
		{
			activeTheme = theme;
			// Cached paints are updated in place; a cached name missing from the new theme keeps
			// its old value.
			foreach (KeyValuePair<string, MutableSolidPaint> item in colorPaints)
			{
				if (theme.Colors.TryGetValue(item.Key, out var color))
				{
					item.Value.SetColor(color);
				}
			}
			foreach (KeyValuePair<string, FillPaint> item2 in fillPaints)
			{
				if (theme.HiColors.TryGetValue(item2.Key, out var fill))
				{
					item2.Value.SetFill(fill);
				}
			}
			foreach (KeyValuePair<string, GradientPaint> item3 in gradientPaints)
			{
				if (theme.Gradients.TryGetValue(item3.Key, out var gradient))
				{
					item3.Value.SetGradient(gradient);
				}
			}
			foreach (KeyValuePair<string, HiGradientPaint> item4 in hiGradientPaints)
			{
				if (theme.HiGradients.TryGetValue(item4.Key, out var hiGradient))
				{
					item4.Value.SetHiGradient(hiGradient);
				}
			}
			foreach (KeyValuePair<string, ImagePaint> item5 in imagePaints)
			{
				if (theme.Images.TryGetValue(item5.Key, out var image))
				{
					item5.Value.SetImage(image);
				}
			}
			foreach (KeyValuePair<string, HiImagePaint> item6 in hiImagePaints)
			{
				if (theme.HiImages.TryGetValue(item6.Key, out var hiImage))
				{
					item6.Value.SetHiImage(hiImage);
				}
			}
		}

		/// <summary>
		/// A cache hit wins over the source, so a paint is built once per name and never rebuilt;
		/// null means the name is unknown to both.
		/// </summary>
		private static TPaint GetOrCreate<TPaint, TSource>(string name, Dictionary<string, TSource> sources, Dictionary<string, TPaint> cache, Func<TSource, TPaint> create) where TPaint : class
		{
			if (cache.TryGetValue(name, out var value))
			{
				return value;
			}
			if (!sources.TryGetValue(name, out var value2))
			{
				return null;
			}
			value = create(value2);
			cache.Add(name, value);
			return value;
		}
	}
}
