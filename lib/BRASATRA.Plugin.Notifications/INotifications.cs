using System;
using System.Collections.Generic;

namespace BRASATRA.Plugin.Notifications
{
    /// <summary>
    /// A plug-in's current list of messages; read Items again after ItemsChanged.
    /// </summary>
    public interface INotifications
    {
        IEnumerable<INotification> Items { get; }

        event Action ItemsChanged;
    }
}
