/*
 * Base for labelers of one reference type T. LabeledType is typeof(T), and Label(object) rejects
 * null and non-T arguments before passing the cast instance to the typed Label.
 */
using System;


namespace Licensing {

internal abstract class LabelerBase<T> : IBindingProvider where T : class {

    public Type LabeledType {
        get { return labeledType; }
    }


    public IKeyedBinding Label(object instance) {
        if (instance == null) {
            throw new ArgumentNullException("anInstance");
        }
        var anInstance = (instance as T);
        if (anInstance != null) {
            return Label(anInstance);
        }

        throw new ArgumentException(string.Format("Can not label {0}. It is not an instance of type {1}", instance, typeof(T).FullName));
    }

    protected 
    abstract IKeyedBinding Label(T instance);


    /// <summary>
    /// This field is static per closed generic type, so each T has its own value.
    /// </summary>
    private static readonly Type  labeledType = typeof(T);
}

}
