namespace Licensing
{
    public struct FlagSet
    {
        /// <summary>
        /// Plain value type, so assignment copies all eight flags.
        /// </summary>
        public bool Flag0;
        public bool Flag1;
        public bool Flag2;
        public bool Flag3;
        public bool Flag4;
        public bool Flag5;
        public bool Flag6;
        public bool Flag7;
    }
}
