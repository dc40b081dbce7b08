/*
 * Designs one filter per transfer function using shared settings; ToList runs every design
 * immediately, in input order.
 */
using Signals;
using System.Collections.Generic;
using System.Linq;

namespace Licensing
{
    internal static class SelectionConverter
    {

        public static List<ChannelData> ToSelectionList(IEnumerable<TransferFunction> sequences, AudioSettings settings)

        {
            return (sequences.Select(seq => FirDesigner.Design(seq, settings))).ToList();
        }



    }
}
