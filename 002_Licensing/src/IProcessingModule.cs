namespace Licensing
{
    /// <summary>
    /// The unit-system module that IProjectLoader creates for a plugin over the program's unit manager
    /// (UnitSystemAdapter); its callers use no member of it beyond the type.
    /// </summary>
    internal interface IProcessingModule
    {
    }
}
