using System.ComponentModel;

namespace s4sogll
{
    /// <summary>
    /// A box array of a loudspeaker project: how many boxes hang in it, where it stands and how it is aimed
    /// (metres); views follow the changes through PropertyChanged, by these names.
    /// </summary>
    public class BoxArray : INotifyPropertyChanged
    {
        private int numberOfBoxes;
        private s3.Point3D position = new s3.Point3D();
        private s3.Point3D orientation = new s3.Point3D();

        public event PropertyChangedEventHandler PropertyChanged;

        public int NumberOfBoxes
        {
            get { return numberOfBoxes; }
            set { numberOfBoxes = value; PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(NumberOfBoxes))); }
        }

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
