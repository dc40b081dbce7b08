/*
 * Labels a key by finding the first item in the series whose Tag equals the key under ==, then
 * passing that item to the binder. LabeledType reports TLabeled, not TItem. With no match, an
 * EmptyLabel is returned.
 */
using System;
using System.Linq;


namespace Licensing {

internal class MatchingItemLabeler<TItem, TLabeled> : IBindingProvider where TItem : ITaggable {

    private readonly IObservableSeries<TItem> items;
    private readonly IBinder<TItem> binder;


    public MatchingItemLabeler(IObservableSeries<TItem> items, IBinder<TItem> binder) {
        this.items = items;
        this.binder = binder;
    }


    public Type LabeledType {
        get { return typeof(TLabeled); }
    }


    public IKeyedBinding Label(object key) {
        var match = items.Items
                .FirstOrDefault(p => p.Tag == key);
        if (match != null) {
            return binder.Create(match);
        }
        return new EmptyLabel();
    }



}

}
