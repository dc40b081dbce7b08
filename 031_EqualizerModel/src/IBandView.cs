/*
 * Describes a band's display side: an enable flag, an index and an order, read-only sequences of
 * control points and markers, and an event that subscribers receive when the display changes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace Equalizer.Model
{
    public interface IBandView
    {   
        bool IsEnabled { get; set; }

        // Additional GUI parameters
        #region ~~~ UI Related Properties ~~~

        int Index { get; set; }
        int Order { get; set; }
        
        IEnumerable<s4gvg.jxlm> ControlPoints { get; }
        
        IEnumerable<s4gvg.jxln> Markers { get; }

        event PropertyChangedEventHandler DisplayChanged;

        #endregion
    }
}
