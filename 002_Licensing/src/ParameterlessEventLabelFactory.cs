namespace Licensing {
/// <summary>
/// Creates instances of <see cref="ParameterlessEventLabel"/>  
/// </summary>
internal class ParameterlessEventLabelFactory : IBinder<IPresetSource> {


    /// <summary>
    /// Each call builds a new label subscribed to the source; the caller owns and disposes it.
    /// </summary>
    public IKeyedBinding Create(IPresetSource presetSource) {
        return new ParameterlessEventLabel(presetSource);
    }



}

}
