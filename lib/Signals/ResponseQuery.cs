namespace Signals
{
    /// <summary>
    /// A processor's answer to a response query: what the response costs; the lowest cost wins.
    /// </summary>
    public class ResponseQuery
    {
        public ResponseQuery(double cost)
        {
            Cost = cost;
        }

        public double Cost { get; }
    }
}
