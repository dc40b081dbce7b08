using System;

namespace s4fgi
{
    public interface IToolState
    {
        bool IsLocked { get; set; }
        bool IsSelecting { get; set; }
    }
}
