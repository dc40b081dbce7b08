using Identity;
using Serialization;
using Signals;
using System;
using System.Collections.Generic;


namespace ProcessorArrays
{
    /// <summary>
    /// Provides a list of signal processors.
    /// </summary>
    public interface IProcessorProvider
    {
        /// <summary>
        /// Gives the list of processors of type T.
        /// </summary>
        IProcessorList<T> GetProcessorList<T>() where T : class,  IChangeNotifier;
    }

    /// <summary>
    /// A serialisable component that reports changes.
    /// </summary>
    public interface IChangeNotifier :  ISerializable,  IInputsSerializable, IOutputsSerializable, IChildSerializable
    {
        /// <summary>
        /// This event will be fired if this component changes.
        /// </summary>
        event Action Changed;
    }

    /// <summary>
    /// A signal processor with input and output ports.
    /// </summary>
    public interface IProcessor :  ISerializable,  IInputsSerializable, IOutputsSerializable, IChildSerializable
    {
        IList<Output> OutputPorts { get; }

        IList<Input> InputPorts { get; }

        bool ProcessComplex(IList<ComplexSignal> inputSignals, IList<ComplexSignal> outputSignals);

        bool ProcessComplex(IList<SignalVector> inputSignals, IList<SignalVector> outputSignals);

        ResponseQuery QueryResponse(Input input, ComplexSignal signal, out bool handled);
    }

    /// <summary>
    /// Represents a list of signal processors.
    /// </summary>
    public interface IProcessorList<T> :  IChangeNotifier,  ISerializable,  IInputsSerializable, IOutputsSerializable, IChildSerializable, IProcessor where T : class,  IChangeNotifier
    {
        [System.Runtime.CompilerServices.IndexerName("Processor")]
        T this[int index] { get; set; }

        int Count { get; }

        /// <summary>
        /// These new members hide the inherited ones of the same name, so a call through this
        /// interface binds to these.
        /// </summary>
        new Identifier Id { get; }

        new IList<Input> InputPorts { get; }

        new IList<Output> OutputPorts { get; }

        IProcessor UnderlyingProcessor { get; }

        new string TypeName { get; }

        new SemanticVersion ProcessorVersion { get; }

        new event Action Changed;

        void AddProcessor(T processor);

        new ResponseQuery QueryResponse(Input input, ComplexSignal signal, out bool handled);

        new void LoadState(IStateReader state, PrefixPath prefix, ReadContext context);

        new bool ProcessComplex(IList<SignalVector> inputSignals, IList<SignalVector> outputSignals);

        new bool ProcessComplex(IList<ComplexSignal> inputSignals, IList<ComplexSignal> outputSignals);

        void RemoveProcessorAt(int index);

        new void SaveState(IStateReader state, PrefixPath prefix, IStateWriter writer);
    }
}
