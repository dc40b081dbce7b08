// Stands in for one logo image of a TELVETIX.Base.GeneralSystem in the vendor's GLL library: the image file's
// bytes as stored (PNG, JPEG ...; empty when the system has no logo).
namespace TELVETIX.Base
{
    public class LogoImage
    {
        internal LogoImage(byte[] data)
        {
            Data = data;
        }

        public byte[] Data { get; }
    }
}
