/*
 * Applies a value and accepts write-only limit and priority settings.
 */
namespace App.Data
{
    public interface IPrioritized
    {
        void Apply(object value);
        int Limit { set; }
        int Priority { set; }
    }
}
