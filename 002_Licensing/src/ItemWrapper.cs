/*
 * Holds a single IDocumentState, fixed at construction and exposed read-only.
 */
namespace Licensing {
internal class ItemWrapper {

    // (settable) Item
    private IDocumentState  mItem;
    public  IDocumentState  Item {
        get { return mItem; }
        private set { mItem = value; }
    }


    public ItemWrapper(IDocumentState item) {
        Item = item;
    }


}

}
