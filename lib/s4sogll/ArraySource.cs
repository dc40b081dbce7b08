using System.ComponentModel;

namespace s4sogll
{
    /// <summary>
    /// The source definition of a line array or cluster: the one that leads the list of its elements, hung from its frame
    /// (FrameTypeDefinition); views follow the frame through PropertyChanged.
    /// </summary>
    public class ArraySource : SourceDefinition, INotifyPropertyChanged
    {
        private RiggingFrame frameTypeDefinition = new Rigging().Frame;

        public ArraySource(string name) : base(name)
        {
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public RiggingFrame FrameTypeDefinition
        {
            get { return frameTypeDefinition; }
            set
            {
                frameTypeDefinition = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(FrameTypeDefinition)));
            }
        }
    }
}
