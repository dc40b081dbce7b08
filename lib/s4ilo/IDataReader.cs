namespace s4ilo
{
    /// <summary>
    /// Reads typed values and arrays by string key; a missing key gives the default passed in.
    /// </summary>
    public interface IDataReader
    {
        bool GetBool(string sGlobalKey, bool defaultValue);
        bool[] GetBoolArray(string sGlobalKey, bool[] defaultValue);
        byte GetByte(string sGlobalKey, byte defaultValue);
        byte[] GetByteArray(string sGlobalKey, byte[] defaultValue);
        sbyte GetSByte(string sGlobalKey, sbyte defaultValue);
        sbyte[] GetSByteArray(string sGlobalKey, sbyte[] defaultValue);
        short GetShort(string sGlobalKey, short defaultValue);
        short[] GetShortArray(string sGlobalKey, short[] defaultValue);
        ushort GetUShort(string sGlobalKey, ushort defaultValue);
        ushort[] GetUShortArray(string sGlobalKey, ushort[] defaultValue);
        int GetInt(string sGlobalKey, int defaultValue);
        int[] GetIntArray(string sGlobalKey, int[] defaultValue);
        uint GetUInt(string sGlobalKey, uint defaultValue);
        uint[] GetUIntArray(string sGlobalKey, uint[] defaultValue);
        long GetLong(string sGlobalKey, long defaultValue);
        long[] GetLongArray(string sGlobalKey, long[] defaultValue);
        ulong GetULong(string sGlobalKey, ulong defaultValue);
        ulong[] GetULongArray(string sGlobalKey, ulong[] defaultValue);
        float GetFloat(string sGlobalKey, float defaultValue);
        float[] GetFloatArray(string sGlobalKey, float[] defaultValue);
        double GetDouble(string sGlobalKey, double defaultValue);
        double[] GetDoubleArray(string sGlobalKey, double[] defaultValue);
        decimal GetDecimal(string sGlobalKey, decimal defaultValue);
        decimal[] GetDecimalArray(string sGlobalKey, decimal[] defaultValue);
        char GetChar(string sGlobalKey, char defaultValue);
        char[] GetCharArray(string sGlobalKey, char[] defaultValue);
        string GetString(string sGlobalKey, string defaultValue);
        string[] GetStringArray(string sGlobalKey, string[] defaultValue);
    }
}
