/*
 * MEF-exported factory that keeps the analyzer given to its constructor and pairs it with the
 * given node in a new ObstructionTracker on every CreateScope call.
 */
using System.ComponentModel.Composition;

using Licensing;

namespace Licensing
{
    [Export]
    class ViewFactory2 : ISessionSource
    {
        readonly IAnalyzer analyzer;

        public ViewFactory2(IAnalyzer analyzer)
        {
            this.analyzer = analyzer;
        }

        public IConnectionScope CreateScope(IGroupNode2 node)
        {
            return new ObstructionTracker(node, analyzer);
        }
    }
}
