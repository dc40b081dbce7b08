namespace Licensing
{
    /// <summary>
    /// What the optimizer aims for on an area: sound for the audience, silence, or nothing.
    /// Stored as its number.
    /// </summary>
    internal enum AreaType
    {
        Audience,
        NonAudience,
        Excluded
    }
}
