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
        event Action icro;

        /// <summary>
        /// Raised when the user deselects the item.
        /// </summary>
        event Action icrp;

        /// <summary>
        /// Raised when the user chooses the item (a double click).
        /// </summary>
        event Action icrq;

        /// <summary>
        /// Shows the name.
        /// </summary>
        void ayxe(string name);

        /// <summary>
        /// Shows the creator (manufacturer).
        /// </summary>
        void ayxf(string creator);

        /// <summary>
        /// Shows the version.
        /// </summary>
        void ayxg(string version);

        /// <summary>
        /// Shows the start of the item's hash.
        /// </summary>
        void ayxh(string id);

        /// <summary>
        /// Shows the version of the loudspeaker library the item needs.
        /// </summary>
        void ayxi(string version);

        /// <summary>
        /// Lists the plug-ins the item needs.
        /// </summary>
        void ayxj(IEnumerable<IPluginMetadata> plugins);

        /// <summary>
        /// Shows the picture.
        /// </summary>
        void ayxk(Image picture);

        /// <summary>
        /// Shows the item as selected or not.
        /// </summary>
        void ayxl(bool selected);
    }
}
