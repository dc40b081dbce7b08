/*
 * Holds back the selection-changed event for 50 ms when the selection becomes empty, so a clear
 * followed at once by a new pick raises the non-empty event first. The timer tick clears the flag
 * and then raises the held event.
 */
using System;
using System.Windows.Forms;

namespace Charting
{
    /// <summary>
    /// LessFlickering ListView for Selection Changed Event
    /// </summary>
    internal class DelayedSelectionListView : ListView
    {
        public DelayedSelectionListView()
        {
            objTimer = new Timer();
            objTimer.Tick += new EventHandler( OnTimerTick );
            objTimer.Interval = 50;
        }
        protected override void OnSelectedIndexChanged( EventArgs e )
        {
            // Only the first empty selection is held; while the flag is set, every change goes
            // straight to the base event.
            if( !m_blnFlickering && SelectedItems.Count == 0 )
            {
                objTimer.Start();
                m_blnFlickering = true;
                return;
            }
            base.OnSelectedIndexChanged (e);    
        }
        private void OnTimerTick(object obj, EventArgs ea)
        {
			m_blnFlickering = false;
            objTimer.Stop();
            base.OnSelectedIndexChanged (ea);
        }
        private bool m_blnFlickering;
        private Timer objTimer;
    }
}
