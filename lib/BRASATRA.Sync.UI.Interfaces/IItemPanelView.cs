using System;
using System.Collections.Generic;
using System.Drawing;

namespace BRASATRA.Sync.UI.Interfaces
{
    /// <summary>
    /// The panel that shows one library item: its texts, its picture and whether it is selected.
    /// </summary>
    public interface IItemPanelView
    {
        /// <summary>
        /// Raised when the user selects the item.
        /// </summary>
        event Action Selected;

        /// <summary>
        /// Raised when the user deselects the item.
        /// </summary>
        event Action Deselected;

        /// <summary>
        /// Raised when the user chooses the item (a double click).
        /// </summary>
        event Action Chosen;

        /// <summary>
        /// Shows the name.
        /// </summary>
        void SetName(string name);

        /// <summary>
        /// Shows the creator (manufacturer).
        /// </summary>
        void SetCreator(string creator);

        /// <summary>
        /// Shows the version.
        /// </summary>
        void SetVersion(string version);

        /// <summary>
        /// Shows the start of the item's hash.
        /// </summary>
        void SetId(string id);

        /// <summary>
        /// Shows the version of the loudspeaker library the item needs.
        /// </summary>
        void SetLibraryVersion(string version);

        /// <summary>
        /// Lists the plug-ins the item needs.
        /// </summary>
        void SetPlugins(IEnumerable<IPluginMetadata> plugins);

        /// <summary>
        /// Shows the picture.
        /// </summary>
        void SetPicture(Image picture);

        /// <summary>
        /// Shows the item as selected or not.
        /// </summary>
        void SetSelected(bool selected);
    }
}
