using System;

namespace s4fgi
{
    /// <summary>Hands out the views of the GUI toolkit by their contract type.</summary>
    public abstract class GuiFactory
    {
        public abstract object Resolve(Type type);

        public abstract FilterHost CreateFilterHost(string title, string key);
    }
}
