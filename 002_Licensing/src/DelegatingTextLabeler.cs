/*
 * Labels IGroupNode2 nodes by Name and follows their NameChanged event until the label is
 * disposed.
 */
namespace Licensing {
internal class  DelegatingTextLabeler : LabelerBase<IGroupNode2>, IBinder<IGroupNode2> {


    public IKeyedBinding  Create(IGroupNode2 node) {
        return Label(node);
    }


    protected override IKeyedBinding Label(IGroupNode2 node) {
        return new DelegatingLabel(() => node.Name,
            s => node.NameChanged += s,
            s => node.NameChanged -= s);
    }

}

}
