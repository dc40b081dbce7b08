namespace s3
{
    /// <summary>
    /// Outcome of a FirDesignTools step.
    /// </summary>
    public enum DesignResult
    {
        Succeeded,
        Failed,
    }
}
