/*
 * Computes one transfer function per receiver for a single input. CalculateLevels finds the
 * project whose key list holds the input id. ComputeLevels feeds the input spectrum on that
 * channel and silence on all others through each group's processor in turn. It then has the parent
 * project configure every non-silent output for the receiver positions and adds the per-receiver
 * results together. IsSilent decides which outputs are skipped.
 */
using BRASATRA.Focus.GUI.Interfaces;
using S4.Core;
using ProcessorArrays;
using Signals;
using System.Collections.Generic;
using S4.SignalNetwork.Objects.Interfaces;
using Geometry;
using S3;
using System.Numerics;
namespace Licensing
{
internal class LevelDistributionCalculator : ILevelCalculator
{
/// <summary>
/// The model must be a ChannelGroupModel. The first key whose Value equals the input id's Value
/// gives the channel index, and the channel count comes from the input ports of the first group's
/// processor.
/// </summary>
public TransferFunction[] CalculateLevels(IChannelGroupModel model, IReceiverPoint[] receivers, System.Tuple<ObjectId, TransferFunction> input)
{
TransferFunction spectrum = input.Item2;
ChannelGroupModel channelGroups = model as ChannelGroupModel;
foreach (ISoundProject project in channelGroups.Sessions)
{
IList<ProcessorArrays.IChangeNotifier> sources = project.Groups;
IList<ObjectId> keys = project.Keys;
IList<Input> inputs = sources[0].UnderlyingProcessor.InputPorts;
for (int index = 0; index < keys.Count; index++)
{
if (keys[index].Value == input.Item1.Value)
{
return ComputeLevels(inputs.Count, spectrum, index, sources, receivers, project.Parent, channelGroups.Scope.Baseline);
}
}
}

// Reached when no project in any session holds a key matching the input id.
throw new System.Exception("Specified input not found!");
}

/// <summary>
/// Runs one group's processor over the channel list: outputs gets one signal per output port of the processor,
/// written by the processor in place.
/// </summary>
private static void Process(IProcessor processor, List<TransferFunction> inputs, List<TransferFunction> outputs)
{
// Clearing first lets the same list be reused as the output of every step in the chain, and it
// ends up with exactly one entry per output port.
outputs.Clear();
for (int port = 0; port < processor.OutputPorts.Count; port++)
{
outputs.Add(new TransferFunction(inputs[0].Context));
}
processor.ProcessComplex(inputs.ConvertAll(signal => (ComplexSignal)signal), outputs.ConvertAll(signal => (ComplexSignal)signal));
}

/// <summary>
/// Example: with inputCount 3 and inputIndex 1, the starting list is [silence, copy of spectrum,
/// silence]. Each group's outputs become the next group's inputs, so the final list holds the last
/// group's outputs.
/// </summary>
private static TransferFunction[] ComputeLevels(int inputCount, TransferFunction spectrum, int inputIndex, IList<ProcessorArrays.IChangeNotifier> sources, IReceiverPoint[] receivers, IAudioProject project, s3.AirMedium interval)
{
List<TransferFunction> current = new List<TransferFunction>();
List<TransferFunction> next = new List<TransferFunction>();
TransferFunction silence = new TransferFunction(spectrum.Context);
double[] levels = new double[receivers.Length];
TransferFunction[] results;
TransferFunction[] partial;
IList<Input> outputs;
S4.Core.Point3D[] positions;
bool isFirst;
// Every bin of silence is set to complex zero, so IsSilent recognises the channels that carry
// nothing.
for (int bin = 0; bin < silence.Length; bin++)
{
silence[bin] = new Complex(0d, 0d);
}

for (int channel = 0; channel < inputCount; channel++)
{
if (channel == inputIndex)
{
current.Add(new TransferFunction(spectrum));
}
else
{
current.Add(new TransferFunction(silence));
}
}

// The two lists are swapped after each group: current always holds the latest outputs, and the old
// input list becomes the next output list, which Process clears.
foreach (ProcessorArrays.IChangeNotifier source in sources)
{
Process(source.UnderlyingProcessor, current, next);
List<TransferFunction> swap = current;
current = next;
next = swap;
}

results = new TransferFunction[receivers.Length];
partial = new TransferFunction[receivers.Length];
// The parent project's input ports are paired by index with the final outputs in current, so
// current needs at least as many entries as the project has input ports.
outputs = ((IProcessor)project).InputPorts;
positions = new S4.Core.Point3D[receivers.Length];
for (int receiver = 0; receiver < receivers.Length; receiver++)
{
positions[receiver] = receivers[receiver].Position;
}

// The first non-silent output writes straight into results. Each later one writes into partial,
// which is then added into results receiver by receiver.
isFirst = true;
for (int output = 0; output < outputs.Count; output++)
{
if (IsSilent(current[output]))
continue;
if (isFirst)
{
project.Configure(outputs[output], positions, current[output], interval, true, results, levels);
isFirst = false;
}
else
{
project.Configure(outputs[output], positions, current[output], interval, true, partial, levels);
for (int receiver = 0; receiver < results.Length; receiver++)
{
results[receiver].Add(partial[receiver]);
}
}
}

// When every output is silent, each receiver slot gets the same new TransferFunction object.
if (isFirst)
{
TransferFunction empty = new TransferFunction(spectrum.Context);
for (int receiver = 0; receiver < results.Length; receiver++)
{
results[receiver] = empty;
}
}

return results;
}

/// <summary>
/// Returns true only when every bin equals complex zero, so an empty spectrum counts as silent.
/// </summary>
private static bool IsSilent(TransferFunction spectrum)
{
for (int bin = 0; bin < spectrum.Length; bin++)
{
if (spectrum[bin] != new Complex(0d, 0d))
return false;
}

return true;
}
}
}
