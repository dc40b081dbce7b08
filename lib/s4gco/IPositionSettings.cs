using S4.Core;

namespace s4gco
{
    /// <summary>Keeps the positions of modal windows by their key (ModalPositionStore).</summary>
    public interface IPositionSettings
    {
        void SetPosition(string id, WindowPosition position);

        Optional<WindowPosition> GetPosition(string id);
    }
}
