namespace s4fgi
{
    /// <summary>One message line for a messages view: its kind and its text.</summary>
    public class MessageLine
    {
        public MessageLine(MessageKind kind, string text)
        {
            Kind = kind;
            Text = text;
        }

        public MessageKind Kind { get; private set; }

        public string Text { get; private set; }
    }
}
