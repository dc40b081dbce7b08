namespace Licensing {
/// <summary>
/// Creates instances of <see cref="FormattedTextLabel"/>  
/// </summary>
internal class  FormattedTextLabelFactory : IBinder<IExecutableNode> {


    /// <summary>
    /// Each call returns a new label for the node; disposing it does nothing.
    /// </summary>
    public IKeyedBinding Create(IExecutableNode node) {
        return new FormattedTextLabel(node);
    }


}

}
