using System;

namespace s4fgi
{
    public interface grcn
    {
        IProgressView xxbo();
    }
}
