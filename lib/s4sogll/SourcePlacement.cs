using System.ComponentModel;

namespace s4sogll
{
    /// <summary>
    /// Where a loudspeaker project stands in the venue: its position and its orientation (aim point),
    /// both in metres; views follow the changes through PropertyChanged.
    /// </summary>
    public class SourcePlacement : INotifyPropertyChanged
    {
        private s3.Point3D position = new s3.Point3D();
        private s3.Point3D orientation = new s3.Point3D();

        public event PropertyChangedEventHandler PropertyChanged;

        public s3.Point3D Position
        {
            get { return position; }
            set { position = value; PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Position))); }
        }

        public s3.Point3D Orientation
        {
            get { return orientation; }
            set { orientation = value; PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Orientation))); }
        }
    }
}
