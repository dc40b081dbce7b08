namespace Highlighting
{
    using System.ComponentModel.Composition;

    /// <summary>
    /// Class providing the converter between directions and screen points.
    /// </summary>
    [Export]
    public class ProjectorFactory : IConverterProvider
    {
        public IColorSpaceConverter GetConverter()
        {
            // Returns a new projector on every call.
            return new Projector();
        }
    }
}
