namespace s4sogll
{
    /// <summary>
    /// The GLL reader that the container registers for IGllReader; the interface has no members.
    /// </summary>
    public class GllReader : IGllReader
    {
    }
}
