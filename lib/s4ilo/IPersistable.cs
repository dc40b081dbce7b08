namespace s4ilo
{
    /// <summary>
    /// An item that saves its fields under a name to a writer and loads them back from a reader.
    /// Both return true on success; sOut carries a message.
    /// </summary>
    public interface IPersistable
    {
        bool Save(string sName, IDataWriter w, out string sOut);
        bool Load(string sName, IDataReader r, out string sOut);
    }
}
