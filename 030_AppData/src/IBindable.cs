/*
 * Binds a record, resolves an object, and holds a Measure target.
 */
using s4dti;

namespace App.Data
{
    public interface IBindable
    {
        Measure Target { get; set; }

        void Bind(IRecord model);
        object Resolve();
    }
}
