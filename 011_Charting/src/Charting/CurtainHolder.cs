using System.Windows.Forms;

namespace Charting
{
    /// <summary>
    /// Holds a curtain form and closes it when collected
    /// </summary>
    class CurtainHolder
    {
        private CurveItem _pub = new CurveItem();
        public CurveItem Curtain
        {
            get { return _pub; }
        }

        /// <summary>
        /// CloseSafely moves this from the finalizer thread onto the form's thread.
        /// </summary>
        ~CurtainHolder() { _pub.CloseSafely(); }
    }
}
