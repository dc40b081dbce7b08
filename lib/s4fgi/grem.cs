using System;

namespace s4fgi
{
    public interface grem
    {
        IProjectMessagesView ankt();
    }
}
