using System.Windows.Forms;

namespace Charting
{
    /// <summary>
    /// The small flat button of the colour picker that opens the colour dialog; at its 10 x 10
    /// pixels a standard button's border would leave no face.
    /// </summary>
    public class SmallColorButton : Button
    {
        public SmallColorButton()
        {
            this.FlatStyle = FlatStyle.Flat;
            this.FlatAppearance.BorderSize = 0;
        }
    }
}
