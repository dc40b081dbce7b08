/*
 * Fallback labeler for any object. The label reads instance.ToString() on each read of Text, and
 * its subscribe and unsubscribe delegates do nothing, so TextChanged is never raised.
 */
using System;


namespace Licensing {
internal class ObjectLabeler : IBindingProvider  {

    // (settable) LabeledType
    private Type  mLabeledType;
    public  Type  LabeledType {
        get { return mLabeledType; }
        private set { mLabeledType = value; }
    }


    public ObjectLabeler() {
        LabeledType = typeof(object);
    }


    public IKeyedBinding Label(object instance) {
        if (instance == null) {
            throw new System.ArgumentNullException("anInstance");
        }
        return new DelegatingLabel(instance.ToString, _ => {}, _ => {});
    }

}

}
