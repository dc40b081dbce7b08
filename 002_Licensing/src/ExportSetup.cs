using eaba;

namespace Licensing
{
    /// <summary>
    /// The setup of one system in an ExportModel: its element configuration and its position.
    /// BeginUpdate starts a new configuration for the system; EndUpdate ends the update for the same
    /// system.
    /// </summary>
    internal class ExportSetup
    {
        private License system;

        public Preset Configuration { get; private set; } = new Preset();

        public s3.Point3D Position { get; set; }

        internal bool IsUpdating { get; private set; }

        public void BeginUpdate(License system)
        {
            this.system = system;
            Configuration = new Preset();
            IsUpdating = true;
        }

        public void EndUpdate(License system)
        {
            if (!IsUpdating || system != this.system)
            {
                throw new System.InvalidOperationException("EndUpdate without a BeginUpdate for this system.");
            }
            IsUpdating = false;
        }
    }
}
