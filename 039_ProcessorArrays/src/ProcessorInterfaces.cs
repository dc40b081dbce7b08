using Identifier = S4.Core.ObjectId;
using s4lo;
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
    public interface IChangeNotifier :  IColorWriter
    {
        /// <summary>
        /// This event will be fired if this component changes.
        /// </summary>
        event Action Changed;

        IProcessor UnderlyingProcessor { get; }
    }

    /// <summary>
    /// A signal processor with input and output ports.
    /// </summary>
    public interface IProcessor :  IColorWriter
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
    public interface IProcessorList<T> :  IChangeNotifier,  IColorWriter, IProcessor where T : class,  IChangeNotifier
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

        new string SerializationName { get; }

        new FormatVersion Descriptor { get; }

        new event Action Changed;

        void AddProcessor(T processor);

        new ResponseQuery QueryResponse(Input input, ComplexSignal signal, out bool handled);

        new void Load(IDataStore state, KeyPath prefix, LoadState context);

        new bool ProcessComplex(IList<SignalVector> inputSignals, IList<SignalVector> outputSignals);

        new bool ProcessComplex(IList<ComplexSignal> inputSignals, IList<ComplexSignal> outputSignals);

        void RemoveProcessorAt(int index);

        new void Save(IDataStore state, KeyPath prefix, SaveState writer);
    }
}
