/*
 * A toggle button that shows its coloration's image and exposes its pressed state as an integer.
 */
using System.Drawing;
using S4.Drawing.Colors;
using s4dti;

namespace Diagrams
{
    internal sealed class HighlightedItem : ToggleButton
    {
        private readonly SquareTransformColorationType _coloration;
        private HighlightState _state;

        public HighlightedItem(SquareTransformColorationType coloration)
        {
            _state = HighlightState.UP;
            _coloration = coloration;
        }

        public int State
        {
            get => _state == HighlightState.UP ? 0 : 1;
            set
            {
                // 0 maps to UP and any other value to DOWN, so State reads back only 0 or 1. The
                // button repaints only when the state actually changes.
                var temp = value switch
                    {
                        0 => HighlightState.UP,
                        _ => HighlightState.DOWN
                    };
                if (temp == _state)
                {
                    return;
                }

                _state = temp;
                Invalidate();
            }
        }

        public override Image Image => _coloration.Image;
    }
}
