namespace s4fgi
{
    /// <summary>A point that a view lists; the program's points (LevelSetting) derive from it.</summary>
    public abstract class PointBase
    {
    }
}
