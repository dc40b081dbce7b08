using System;
using System.Collections.Generic;
using System.Linq;
using System.Numerics;
using System.Threading.Tasks;
using BRASATRA.ObjectModel.Interfaces;
using ProcessorArrays;
using s4lo;
using Signals;
using Xunit;

namespace Tests
{
    public class ProcessorArraysTests
    {
        private static readonly SignalContext Grid = new SignalContext(new[] { 100.0, 1000.0, 4000.0 });

        private static ComplexSignal Signal(params Complex[] values)
        {
            var signal = new ComplexSignal(Grid);
            for (var i = 0; i < values.Length; i++) signal[i] = values[i];
            return signal;
        }

        private static TransferFunction Tf(SignalContext grid, params Complex[] values)
        {
            var tf = new TransferFunction(grid);
            for (var i = 0; i < values.Length; i++) tf[i] = values[i];
            return tf;
        }

        [Fact]
        public void GainDelayFilterNetworkGivesTheirProductAtAFrequency()
        {
            var gain = new GainProcessor(new GainValue(0.5));
            var delay = new DelayProcessor(0.0003);
            var tf = Tf(Grid, new Complex(1, 0), new Complex(0, 2), new Complex(0.5, -0.5));
            var filter = new FilterProcessor(tf);
            ConnectionFactory.Create(gain, gain.OutputPorts[0], delay, delay.InputPorts[0]);
            ConnectionFactory.Create(delay, delay.OutputPorts[0], filter, filter.InputPorts[0]);
            var unit = Signal(1, 1, 1);
            Assert.Equal(double.MaxValue, NetworkSolver.CreateSummingMatrix(gain, gain.InputPorts[0], unit).Cost);

            var signal = unit;
            for (IProcessor block = gain; block != null; block = block.OutputPorts[0].ConnectedConnection?.TargetBlock)
            {
                var outputs = new List<ComplexSignal> { new ComplexSignal(Grid) };
                Assert.True(block.ProcessComplex(new List<ComplexSignal> { signal }, outputs));
                signal = outputs[0];
            }
            for (var i = 0; i < Grid.Count; i++)
            {
                var expected = 0.5 * Complex.Exp(new Complex(0, -2 * Math.PI * Grid[i] * 0.0003)) * tf[i];
                Assert.Equal(expected.Real, signal[i].Real, 9);
                Assert.Equal(expected.Imaginary, signal[i].Imaginary, 9);
            }
        }

        [Fact]
        public void ConnectingAnOccupiedInputDetachesItsOldConnection()
        {
            var a = new GainProcessor(new GainValue(1));
            var b = new GainProcessor(new GainValue(1));
            var target = new DelayProcessor(0);
            var old = ConnectionFactory.Create(a, a.OutputPorts[0], target, target.InputPorts[0]);
            Assert.Same(old, ConnectionFactory.Create(a, a.OutputPorts[0], target, target.InputPorts[0]));
            var replaced = ConnectionFactory.Create(b, b.OutputPorts[0], target, target.InputPorts[0]);
            Assert.Null(a.OutputPorts[0].ConnectedConnection);
            Assert.Null(old.Input);
            Assert.Same(replaced, target.InputPorts[0].ConnectedOutput);
        }

        [Fact]
        public void ResamplingFilterInterpolatesOnTheSignalGridAndHoldsTheEnds()
        {
            var coarse = new SignalContext(new[] { 200.0, 2200.0 });
            var filter = new ResamplingFilterProcessor(Tf(coarse, 1, 3), new Extrapolator());
            var outputs = new List<ComplexSignal> { new ComplexSignal(Grid) };
            Assert.True(filter.ProcessComplex(new List<ComplexSignal> { Signal(2, 2, 2) }, outputs));
            Assert.Equal(new[] { 2.0, 2 * 1.8, 6.0 }, Enumerable.Range(0, 3).Select(i => Math.Round(outputs[0][i].Real, 9)));
        }

        [Fact]
        public void VectorFilterRefusesAWrappedTransferFunction()
        {
            var vectors = new List<SignalVector> { new SignalVector(Grid) };
            var coarse = new FilterProcessor(Tf(Grid, 1, Complex.FromPolarCoordinates(1, 3), 1));
            Assert.Throws<Exception>(() => coarse.ProcessComplex(vectors, new List<SignalVector> { new SignalVector(Grid) }));
            Assert.Throws<Exception>(() => coarse.ProcessComplex(vectors, new List<SignalVector> { new SignalVector(Grid) }));
            var fine = new FilterProcessor(Tf(Grid, 2, Complex.FromPolarCoordinates(2, 1), Complex.FromPolarCoordinates(2, 2)));
            var output = new List<SignalVector> { new SignalVector(Grid) };
            vectors[0][2] = new Phasor(new GainValue(3), new Phase(1));
            Assert.True(fine.ProcessComplex(vectors, output));
            Assert.Equal(6, output[0][2].Magnitude.Value, 9);
            Assert.Equal(3, output[0][2].Phase.Radians, 9);
        }

        [Fact]
        public void MatrixRoutesEachOutputFromOneInput()
        {
            var matrix = new MatrixMxNProcessor(2, 3);
            matrix.Connect(0, 0);
            matrix.Connect(1, 1);
            matrix.Connect(0, 1);
            matrix.Connect(1, 5);
            Assert.Equal(new[] { 0, 1 }, matrix.GetConnections(0).OrderBy(i => i));
            Assert.Empty(matrix.GetConnections(1));
            Assert.Throws<Exception>(() => matrix.Connect(-1, 0));

            var outputs = new List<ComplexSignal>();
            Assert.True(matrix.ProcessComplex(new List<ComplexSignal> { Signal(1, 2, 3), Signal(7, 8, 9) }, outputs));
            Assert.Equal(3, outputs.Count);
            Assert.Equal(2, outputs[1][1].Real);
            Assert.Equal(0, outputs[2][2].Real);
            Assert.False(matrix.ProcessComplex(new List<ComplexSignal> { Signal(1, 2, 3) }, outputs));
        }

        [Fact]
        public void SinkOfSeveralBuffersFollowsABufferThatGrew()
        {
            var gains = new ProcessorArrayFactory().GetProcessorList<ChangeableGain>();
            for (var i = 0; i < 3; i++) gains.AddProcessor(new ChangeableGain { GainValue = new GainValue(2) });
            var first = new SignalBuffer(1, false, Grid);
            var output = new SignalBuffer(3, true, Grid);
            var sink = new ProcessorSink(new ProcessorConnector(gains, DataObjectType.AsyncStream), new[] { first, new SignalBuffer(1, false, Grid) }, output);
            try
            {
                first.Resize(2);
                first.Values[1][0] = 5;
                first.Pause();
                Assert.True(Task.Run(sink.Wait).Wait(10000));
                Assert.Equal(10, output.Values[1][0].Real);
            }
            finally
            {
                Assert.True(sink.HaltAsync().Wait(10000));
            }
        }

        [Fact]
        public void NetworkStateIsWrittenAndReadBack()
        {
            NetworkInitializer.Register();
            ProcessorArray<ChangeableGain>.RegisterType(new ChangeableGain().SerializationName); // the name the program registers
            var gains = new ProcessorArrayFactory().GetProcessorList<ChangeableGain>();
            gains.AddProcessor(new ChangeableGain { GainValue = new GainValue(0.25) });
            gains.AddProcessor(new ChangeableGain());
            var matrix = new MatrixMxNProcessor(2, 2);
            matrix.Connect(1, 0);
            ConnectionFactory.Create(gains, gains.OutputPorts[1], matrix, matrix.InputPorts[1]);
            var filter = new ChangeableFilter(new ResamplingFilterProcessor(Tf(new SignalContext(new[] { 200.0, 2200.0 }), 1, 3), new Extrapolator()));

            var store = new BinaryStore();
            var saving = new SaveState();
            ColorServices.Write(matrix, store, "Matrix", saving);
            ColorServices.Write(gains, store, "Gains", saving);
            ColorServices.Write(filter, store, "Filter", saving);
            var read = new BinaryStore();
            read.S4FileLoadFromByteArray(store.S4FileSaveToByteArray(true), true);
            var loading = new LoadState();
            var matrix2 = (MatrixMxNProcessor)ColorServices.Read(read, "Matrix", loading);
            var gains2 = (ProcessorArray<ChangeableGain>)ColorServices.Read(read, "Gains", loading);
            var filter2 = (ChangeableFilter)ColorServices.Read(read, "Filter", loading);

            Assert.Equal(2, gains2.Count);
            Assert.Equal(0.25, gains2[0].GainValue.Value);
            Assert.Equal(new[] { 0 }, matrix2.GetConnections(1));
            var connection = matrix2.InputPorts[1].ConnectedOutput;
            Assert.Same(gains2, connection.SourceBlock);
            Assert.Same(connection, gains2.OutputPorts[1].ConnectedConnection);
            Assert.Equal("Input 2", gains2.InputPorts[1].Label);
            var outputs = new List<ComplexSignal> { new ComplexSignal(Grid) };
            Assert.True(filter2.UnderlyingProcessor.ProcessComplex(new List<ComplexSignal> { Signal(1, 1, 1) }, outputs));
            Assert.Equal(1.8, outputs[0][1].Real, 9);
        }
    }
}
