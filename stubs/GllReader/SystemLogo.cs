// Stands in for the logo of a TELVETIX.Base.GeneralSystem in the vendor's GLL library: its images, in the order
// the file gives them (the Logo lines of the plain layout described in SystemDocument.cs).
using System.Collections.Generic;

namespace TELVETIX.Base
{
    public class SystemLogo
    {
        internal SystemLogo(IList<LogoImage> images)
        {
            Images = images;
        }

        public IList<LogoImage> Images { get; }
    }
}
