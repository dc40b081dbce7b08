/*
 * Loads a theme by name into a theme loader.
 */
namespace Licensing
{
    public interface ISymbolResolver
    {
        s4dti.ThemeLoader LoadTheme(string themeName);
    }
}
