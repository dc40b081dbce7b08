using System;

namespace s4fgi
{
    public interface IToolState
    {
        bool IsSelecting { get; set; }
        /// <summary>Whether the insert-receiver tool is on; ReceiverInsertModeChanged tells of the user's toggles.</summary>
        bool IsInsertingReceiver { get; set; }
        /// <summary>Whether the insert-audience-area tool is on; AudienceAreaInsertModeChanged tells of the user's toggles.</summary>
        bool IsInsertingAudienceArea { get; set; }
        event Action ReceiverInsertModeChanged;
        event Action AudienceAreaInsertModeChanged;
        /// <summary>The toolbar items that switch the tools.</summary>
        System.Collections.Generic.IEnumerable<object> GetSelectedItems();
    }
}
