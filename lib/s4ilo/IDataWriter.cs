namespace s4ilo
{
    /// <summary>
    /// Writes typed values and arrays under string keys (Buffers.ValueStore).
    /// </summary>
    public interface IDataWriter
    {
        void SetBool(string sGlobalKey, bool value);
        void SetBoolArray(string sGlobalKey, bool[] value);
        void SetByte(string sGlobalKey, byte value);
        void SetByteArray(string sGlobalKey, byte[] value);
        void SetSByte(string sGlobalKey, sbyte value);
        void SetSByteArray(string sGlobalKey, sbyte[] value);
        void SetShort(string sGlobalKey, short value);
        void SetShortArray(string sGlobalKey, short[] value);
        void SetUShort(string sGlobalKey, ushort value);
        void SetUShortArray(string sGlobalKey, ushort[] value);
        void SetInt(string sGlobalKey, int value);
        void SetIntArray(string sGlobalKey, int[] value);
        void SetUInt(string sGlobalKey, uint value);
        void SetUIntArray(string sGlobalKey, uint[] value);
        void SetLong(string sGlobalKey, long value);
        void SetLongArray(string sGlobalKey, long[] value);
        void SetULong(string sGlobalKey, ulong value);
        void SetULongArray(string sGlobalKey, ulong[] value);
        void SetFloat(string sGlobalKey, float value);
        void SetFloatArray(string sGlobalKey, float[] value);
        void SetDouble(string sGlobalKey, double value);
        void SetDoubleArray(string sGlobalKey, double[] value);
        void SetDecimal(string sGlobalKey, decimal value);
        void SetDecimalArray(string sGlobalKey, decimal[] value);
        void SetChar(string sGlobalKey, char value);
        void SetCharArray(string sGlobalKey, char[] value);
        void SetString(string sGlobalKey, string value);
        void SetStringArray(string sGlobalKey, string[] value);
    }
}
