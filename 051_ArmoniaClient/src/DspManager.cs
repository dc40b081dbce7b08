/*
 * Reads DSP type schemas from a remote processing service and sends processing configurations back
 * to it. SchemaRepository is the entry point: each public call creates a fresh host through the
 * injected IHostProvider, makes one service call per host and turns any error-level ReturnMessage
 * into a ServiceException. Incoming DSPSchema objects go through DspInfoBuilder, which uses
 * ChannelDescriptorBuilder, FirBuilder, DelayBuilder and BlockAvailabilityMapper to produce
 * DspInfo descriptors. Outgoing ProcessingConfigInfo values are matched to the live schemas by
 * unique type name, mapped into LogicalProcessingGroup commands and sent in one batch. The static
 * factories at the end build ChannelSchema, DSPSchema and DSPTypeInfo values in memory.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using PowersoftSDK.Audio.Common.WCFService;
using PowersoftSDK.Audio.Common.WCFService.Common;
using PowersoftSDK.Audio.Common.WCFService.DataContracts;
using PowersoftSDK.Audio.Common.WCFService.DataContracts.Schema;
using Signals;
using s4vd;
using BlockAvailability = BRASATRA.VirtualDSP.Schema.BlockAvailability;
using BlockAvailabilitySchema = PowersoftSDK.Audio.Common.WCFService.DataContracts.Schema.BlockAvailability;
using ChannelSchema = PowersoftSDK.Audio.Common.WCFService.DataContracts.Schema.ChannelSchema;
using DelaySchema = PowersoftSDK.Audio.Common.WCFService.DataContracts.Schema.DelaySchema;
using DSPSchema = PowersoftSDK.Audio.Common.WCFService.DataContracts.Schema.DSPSchema;
using FIRSchema = PowersoftSDK.Audio.Common.WCFService.DataContracts.Schema.FIRSchema;
using InputSchema = PowersoftSDK.Audio.Common.WCFService.DataContracts.Schema.InputSchema;
using OutputSchema = PowersoftSDK.Audio.Common.WCFService.DataContracts.Schema.OutputSchema;
using LogicalProcessingGroup = PowersoftSDK.Audio.Common.WCFService.DataContracts.ProcessingConfiguration.LogicalProcessingGroup;
using DSP = PowersoftSDK.Audio.Common.WCFService.DataContracts.ProcessingConfiguration.DSP;

namespace ArmoniaClient {
    #region Driver

    /// <summary>
    /// Holds no schema cache and no open connection. Every operation queries the device again, and
    /// each service round trip opens and closes its own host.
    /// </summary>
    public class SchemaRepository : ISchemaRepository, IDisposable {
        private readonly IHostProvider _channelFactory;

        /// <summary>
        /// A null provider is rejected here, so every later executeService call can rely on
        /// _channelFactory being set.
        /// </summary>
        public SchemaRepository(IHostProvider channelFactory) {
            if (channelFactory == null)
                throw new ArgumentNullException("channelFactory");
            _channelFactory = channelFactory;
        }

        /// <summary>
        /// Each call makes one request for the supported types and then one request per type.
        /// Because ToDspInfo assigns Guid.NewGuid, the same schema gets a new identifier on every
        /// call.
        /// </summary>
        public IEnumerable<DspInfo> GetDspSchemas() {
            return getLiveSchema().Select(DspInfoBuilder.ToDspInfo);
        }

        /// <summary>
        /// The live schemas are fetched first because every configuration's DSPs must be matched by
        /// unique type name against what the device reports now. The groups are fully built with
        /// ToArray before the set call, so a mapping failure throws before anything is sent. All
        /// groups then go to the service in a single SetProcessingConfiguration call.
        /// </summary>
        public void SetProcessingConfigurations(IList<ProcessingConfigInfo> configurations) {
            var schemas = getLiveSchema().ToArray();
            var groups = setChannelConfig(configurations, schemas).ToArray();
            executeService(svc => svc.SetProcessingConfiguration(groups));
        }

        /// <summary>
        /// Wraps the single configuration in a one-element list, so it follows the same fetch, map
        /// and send path as the batch method.
        /// </summary>
        public void SetProcessingConfiguration2(ProcessingConfigInfo configuration) {
            SetProcessingConfigurations(new List<ProcessingConfigInfo> {configuration});
        }

        public IEnumerable<ProcessingConfigInfo> GetProcessingConfigurations() {
            return new List<ProcessingConfigInfo>();
        }

        public void RemoveChannelByNumber(long channelNumber) { }

        public void Dispose() { }

        #region Private Stuff

        #region Execute

        /// <exception cref="ServiceException"></exception>
        private void executeService(Func<IArmoniaWCFService, ReturnMessage[]> doSomething) {
            // Declared outside the try so the finally block can close whatever host was created,
            // even when doSomething or checkForErrors throws.
            IServiceHost service = null;
            // The call waits on the calling thread, so the HTTP client's own steps must not be posted back to that
            // thread's (a window's) synchronization context: under Mono they would wait for the call's timeout.
            var context = SynchronizationContext.Current;
            // The previous context is restored in the finally block, so the caller's thread gets
            // it back after both success and failure.
            SynchronizationContext.SetSynchronizationContext(null);
            try {
                // Each call gets a new host, so channels are never shared between calls. A faulted
                // channel from an earlier call cannot affect this one.
                service = _channelFactory.CreateHost();
                checkForErrors(doSomething(service.WcfService));
            }
            finally {
                // Open ends the channel (see ServiceChannel); with no host made there is none to end.
                service?.Open();
                SynchronizationContext.SetSynchronizationContext(context);
            }
        }

        #endregion

        /// <summary>
        /// Queries the schema directly from the device.
        /// It's better to avoid caching because it can change on the fly
        /// </summary>
        /// <returns></returns>
        private IEnumerable<DSPSchema> getLiveSchema() {
            // The service fills this array through the out parameter inside the lambda. The
            // captured local is read only after executeService has returned.
            DSPTypeInfo[] supportedDeviceTypes = null;
            executeService(svc => svc.GetSupportedDeviceTypes(
                               out supportedDeviceTypes));

            // A null array from the service is treated as no supported types, which gives an empty
            // schema list.
            if (supportedDeviceTypes == null)
                supportedDeviceTypes = new DSPTypeInfo[0];

            var schema = new List<DSPSchema>();

            // Each type needs its own round trip. If one of these calls returns an error-level
            // message, the whole method throws and the schemas already collected are discarded.
            foreach (var supportedDeviceType in supportedDeviceTypes) {
                DSPSchema info = null;
                executeService(svc => svc.GetDeviceTypeSchema(
                                   supportedDeviceType, out info));

                // Types for which the service returns no schema are skipped silently.
                if (info != null) {
                    schema.Add(info);
                }
            }

            return schema;
        }

        #endregion

        #region Check Errors

        /// <summary>
        /// When an error occurs, it can be fetched here
        /// </summary>
        /// <param name="results"></param>
        /// <exception cref="ServiceException"></exception>
        private static void checkForErrors(IEnumerable<ReturnMessage> results) {
            // Only messages at ErrorLevel.Error count. Messages at any other level pass without
            // effect.
            var errors = results.Where(result => result.Level == ErrorLevel.Error);

            // Throws on the first error found, so only that error's level, code and message reach
            // the caller. Later errors in the same result are not reported.
            foreach (var errorOccurrence in errors) {
                throw new ServiceException(
                    ServiceException.ReasonCode.GeneralError,
                    "ArmoniaService: " + errorOccurrence.Level + " : " +
                    errorOccurrence.Code + " : " + errorOccurrence.Message);
            }
        }

        #endregion

        #region DSP Misc

        /// <summary>
        /// Builds one LogicalProcessingGroup per configuration, keeping the input order. An empty
        /// list yields an empty command list.
        /// </summary>
        private static List<LogicalProcessingGroup> setChannelConfig(
            IList<ProcessingConfigInfo> configurations, DSPSchema[] armoniaSchemaList) {
            var armoniaCommands = new List<LogicalProcessingGroup>();
            foreach (var configuration in configurations) {
                var armoniaCommand = setChannelConfig(configuration, armoniaSchemaList);
                injectCommands(armoniaCommand, configuration);
                armoniaCommands.Add(armoniaCommand);
            }

            return armoniaCommands;
        }

        private static LogicalProcessingGroup setChannelConfig(
            ProcessingConfigInfo configuration, DSPSchema[] schemas) {
            // Each DSP entry of the configuration is looked up by its schema's unique ID. An entry
            // with no matching live schema becomes null in this sequence.
            var dspSchemas =
                configuration.DSPs.Select(
                                 channel =>
                                 getDSPSchemaByUniqueId_(channel, schemas));

            return LogicalGroupMapper.CreateLogicalGroup(
                configuration.GroupName, configuration.ChannelNumber, dspSchemas);
        }

        /// <summary>
        /// Walks group.DSPs and configuration.DSPs by the same index. Settings are copied only
        /// where the group's DSP type name equals that channel's schema unique ID, so mismatched
        /// positions are left untouched.
        /// </summary>
        private static void injectCommands(LogicalProcessingGroup group, ProcessingConfigInfo configuration) {
            for (var index = 0; index < group.DSPs.Count(); index++) {
                var dsp = group.DSPs[index];
                var channel = configuration.DSPs[index];
                if (dsp.DSPType.UniqueTypeName == channel.Schema.UniqueID) {
                    DspChannelLinker.ApplyChannelSettings(channel, dsp);
                }
            }
        }

        /// <summary>
        /// SingleOrDefault returns null when no schema has the requested type name. It throws
        /// InvalidOperationException when two or more schemas share that name.
        /// </summary>
        private static DSPSchema getDSPSchemaByUniqueId_(
            ChannelInfo configuration, IEnumerable<DSPSchema> schemas) {
            return schemas.SingleOrDefault(
                                           combination =>
                                           combination.DSPType.UniqueTypeName ==
                                           configuration.Schema.UniqueID);
        }

        #endregion
    }

    #endregion

    /// <summary>
    /// Translates the service's three availability values into the VirtualDSP ones: Standard
    /// becomes AlwaysOn, NotAvailable stays NotAvailable, and Optional becomes Switchable. Any
    /// other value throws, so a new enum member on the service side fails loudly here instead of
    /// being mapped silently.
    /// </summary>
    internal class BlockAvailabilityMapper {
        public static BlockAvailability MapBlockAvailability(BlockAvailabilitySchema schema) {
            switch (schema) {
                case BlockAvailabilitySchema.Standard:
                    return BlockAvailability.AlwaysOn;
                case BlockAvailabilitySchema.NotAvailable:
                    return BlockAvailability.NotAvailable;
                case BlockAvailabilitySchema.Optional:
                    return BlockAvailability.Switchable;
                default:
                    throw new Exception("Unknown block availability: " + schema.ToString());
            }
        }
    }

    internal class ChannelDescriptorBuilder {
        /// <summary>
        /// Always returns exactly one descriptor, marked OPTIONAL. It carries one FIR, one delay
        /// and an empty IIR list, whatever the schema's IIR block says.
        /// </summary>
        public static IEnumerable<ChannelDescriptor> BuildChannelDescriptors(ChannelSchema schema) {
            // Each integer rate in the schema is wrapped as a SampleRate. An empty array gives a
            // descriptor with no sample rates.
            var sampleRates =
                schema.SampleRates.Select(sampleRate => new SampleRate(sampleRate))
                      .ToList();
            // The same zero value is passed in both device-family positions of the
            // ChannelDescriptor constructor.
            const int deviceFamily = 0; //Default Device Family in VDSP
            var firs = new List<FirDescriptor>
            {FirBuilder.BuildFir(schema.FIR)};
            var delays = new List<DelayDescriptor> {
                DelayBuilder.BuildDelay(schema.Delay)
            };

            return new[] {
                new ChannelDescriptor(deviceFamily, ChannelBlockAvailability.OPTIONAL,
                    sampleRates, deviceFamily,
                    firs,
                    new List<IirDescriptor>(),
                    delays)
            };
        }
    }

    internal class DelayBuilder {
        /// <summary>
        /// The delay always gets identifier 1. Its maximum and step are passed through in seconds
        /// unchanged.
        /// </summary>
        public static DelayDescriptor BuildDelay(DelaySchema schema) {
            return new DelayDescriptor(
                DescriptorFactory.CreateDelayId(1),
                BlockAvailabilityMapper.MapBlockAvailability(schema.BlockAvailable),
                schema.MaxDelayInSeconds, schema.SteppingInSeconds);
        }
    }

    public class FirBuilder {
        /// <summary>
        /// Converts one FIRLimits entry into a descriptor. It keeps the entry's sample rate and tap
        /// count range and adds the given bounds for tap values.
        /// </summary>
        private static FirLimitsDescriptor parseConstraint(FIRLimits constraint,
            double tapMin, double tapMax) {
            return new FirLimitsDescriptor(
                new SampleRate(constraint.SampleRate),
                constraint.MinTaps, constraint.MaxTaps,
                tapMin, tapMax);
        }

        /// <summary>
        /// Produces one limits descriptor per schema entry, in order, each with a tap value range
        /// from 1 to the schema's MaxTapValue. For example, two FIRLimits entries and a MaxTapValue
        /// of 1 give two descriptors, each bounded to [1, 1].
        /// </summary>
        public static FirDescriptor BuildFir(FIRSchema schema) {
            var limits = new List<FirLimitsDescriptor>();
            foreach (var constraint in schema.Limits) {
                limits.Add(parseConstraint(constraint, 1, schema.MaxTapValue));
            }
            return new FirDescriptor(
                DescriptorFactory.CreateFirId(),
                BlockAvailabilityMapper.MapBlockAvailability(schema.BlockAvailable), limits);
        }
    }

    internal class DspInfoBuilder {
        /// <summary>
        /// Only the schema's output side is used here: the output count, the output names and the
        /// OutputChannels block. Inputs and InputChannels do not affect the resulting DspInfo.
        /// </summary>
        public static DspInfo ToDspInfo(DSPSchema schema) {
            var outputCount = schema.Outputs.Length;
            var channels = ChannelDescriptorBuilder.BuildChannelDescriptors(schema.OutputChannels);
            var typeName = schema.DSPType.UniqueTypeName;
            // Output names are kept in the same order as schema.Outputs, so they line up with the
            // output count taken from the same array.
            var outputNames = schema.Outputs.ToList().ConvertAll(output => output.Name);

            return new DspInfo(Guid.NewGuid(), outputCount, channels, typeName, outputNames);
        }
    }

    #region Helpers

    /// <summary>
    /// Every factory method starts from a schema in which each block is NotAvailable and then
    /// switches on only the blocks it needs.
    /// </summary>
    public static class ChannelSchemaFactory {
        public static ChannelSchema CreateChannelSchemaWithSampleRates(IEnumerable<int> sampleRates) {
            var schema = getDefaultChannelSchema();
            schema.SampleRates = sampleRates.ToArray();
            return schema;
        }

        /// <summary>
        /// Gain, FIR and delay become Standard. The polarity inverter is set to NotAvailable and
        /// IIR stays NotAvailable. The FIR receives exactly one limits entry, and SampleRates
        /// receives exactly one value.
        /// </summary>
        public static ChannelSchema CreateChannelSchemaWithGainFir(double maxGainFactor,
            double maxTapValue, int maxTaps, int minTaps, double maxDelay, double delayStep) {
            var schema = getDefaultChannelSchema();

            schema.Gain.BlockAvailable = BlockAvailabilitySchema.Standard;
            schema.Gain.MaxFactor = maxGainFactor;

            schema.PolarityInverter.BlockAvailable = BlockAvailabilitySchema.NotAvailable;

            schema.FIR.BlockAvailable = BlockAvailabilitySchema.Standard;
            schema.FIR.MaxTapValue = maxTapValue;
            schema.FIR.Limits = new FIRLimits[1];
            schema.FIR.Limits[0] = FirLimitsFactory.CreateFirLimits(maxTaps, minTaps, minTaps);

            schema.Delay.BlockAvailable = BlockAvailabilitySchema.Standard;
            schema.Delay.MaxDelayInSeconds = maxDelay;
            schema.Delay.SteppingInSeconds = delayStep;

            schema.SampleRates = new int[1];
            schema.SampleRates[0] = maxTaps;
            return schema;
        }

        /// <summary>
        /// Gain, polarity inverter and delay become Standard, while FIR and IIR stay NotAvailable.
        /// The single given rate becomes the only sample rate.
        /// </summary>
        public static ChannelSchema CreateChannelSchemaWithGainDelay(double maxGainFactor, double maxDelay,
            double delayStep, int sampleRate) {
            var schema = getDefaultChannelSchema();

            schema.Gain.BlockAvailable = BlockAvailabilitySchema.Standard;
            schema.Gain.MaxFactor = maxGainFactor;

            schema.PolarityInverter.BlockAvailable = BlockAvailabilitySchema.Standard;

            schema.Delay.BlockAvailable = BlockAvailabilitySchema.Standard;
            schema.Delay.MaxDelayInSeconds = maxDelay;
            schema.Delay.SteppingInSeconds = delayStep;

            schema.SampleRates = new int[1];
            schema.SampleRates[0] = sampleRate;
            return schema;
        }

        /// <summary>
        /// Builds every sub-schema object as non-null, so callers can set properties on Gain, FIR,
        /// Delay or PolarityInverter without creating them first.
        /// </summary>
        private static ChannelSchema getDefaultChannelSchema() {
            return
                new ChannelSchema
                {
                    Delay = new DelaySchema() {BlockAvailable = BlockAvailabilitySchema.NotAvailable},
                    FIR = new FIRSchema() {BlockAvailable = BlockAvailabilitySchema.NotAvailable},
                    Gain = new GainSchema() {BlockAvailable = BlockAvailabilitySchema.NotAvailable},
                    IIR = new IIRCascadeSchema() {BlockAvailable = BlockAvailabilitySchema.NotAvailable},
                    PolarityInverter =
                        new PolarityInverterSchema()
                            {BlockAvailable = BlockAvailabilitySchema.NotAvailable},
                    SampleRates = new int[0]
                };
        }
    }

    #endregion

    #region Test WCF Service
    
    /// <summary>
    /// Fills a DSPSchema directly from its arguments. minOutputs and maxOutputs go into the
    /// per-input output bounds.
    /// </summary>
    public static class DspSchemaFactory {
        public static DSPSchema CreateDspSchema(
            InputSchema[] inputs, OutputSchema[] outputs,
            ChannelSchema inputChannels, ChannelSchema outputChannels, int minOutputs,
            int maxOutputs, string label, DSPTypeInfo type) {
            return new DSPSchema() {
                Inputs = inputs,
                Outputs = outputs,
                InputChannels = inputChannels,
                OutputChannels = outputChannels,
                Label = label,
                MaxOutputsPerInput = maxOutputs,
                MinOutputsPerInput = minOutputs,
                DSPType = type
            };
        }

        #region TestningSchemas

        /// <summary>
        /// Describes four inputs and four outputs with exactly one output per input. The input
        /// channels allow only 44100 as a sample rate.
        /// </summary>
        internal static DSPSchema CreateBelrerexTestASchema() {
            var sampleRates = new List<int>
            {
                44100
            };
            return CreateDspSchema(
                InputSchemaFactory.CreateInputSchema("in", 4),
                OutputSchemaFactory.CreateOutputSchema("out", 4),
                ChannelSchemaFactory.CreateChannelSchemaWithSampleRates(sampleRates),
                ChannelSchemaFactory.CreateChannelSchemaWithGainFir(1, 1, sampleRates[0], 512, 10, 0),
                1, 1, "BELREREXTestADSP", DspTypeInfoFactory.CreateBelrerexTestATypeInfo());
        }

        /// <summary>
        /// Describes one input fanning out to between 1 and 8 outputs. Both channel blocks are
        /// built from the single rate 48000.
        /// </summary>
        internal static DSPSchema CreateBelrerexTestBSchema() {
            var sampleRates = new List<int>
            {
                48000
            };
            return CreateDspSchema(
                InputSchemaFactory.CreateInputSchema("in", 1),
                OutputSchemaFactory.CreateOutputSchema("out", 8),
                ChannelSchemaFactory.CreateChannelSchemaWithSampleRates(sampleRates),
                ChannelSchemaFactory.CreateChannelSchemaWithGainFir(1, 1, sampleRates[0], 309, 10, 0),
                1, 8,
                "BELREREXTestB_DSP", DspTypeInfoFactory.CreateBelrerexTestBTypeInfo());
        }

        internal static DSPSchema CreateKh8Schema() {
            var sampleRates = new List<int>
            {
                48000
            };
            return CreateDspSchema(
                InputSchemaFactory.CreateInputSchema("in", 1),
                OutputSchemaFactory.CreateOutputSchema("out", 7),
                ChannelSchemaFactory.CreateChannelSchemaWithGainDelay(1, 0, 0.001, 48000),
                ChannelSchemaFactory.CreateChannelSchemaWithGainFir(1, 1, sampleRates[0], 384, 10, 0),
                1, 7,
                "KH8_DSP", DspTypeInfoFactory.CreateKh6TypeInfo());
        }

        internal static DSPSchema CreateKh82Schema() {
            var sampleRates = new List<int>
            {
                48000
            };
            return CreateDspSchema(
                InputSchemaFactory.CreateInputSchema("in", 1),
                OutputSchemaFactory.CreateOutputSchema("out", 2),
                ChannelSchemaFactory.CreateChannelSchemaWithGainDelay(1, 0, 0.001, 48000),
                ChannelSchemaFactory.CreateChannelSchemaWithGainFir(1, 1, sampleRates[0], 384, 10, 0),
                1, 7,
                "KH8-2_DSP", DspTypeInfoFactory.CreateKh82TypeInfo());
        }

        /// <summary>
        /// The given label serves both as the schema label and as the unique type name, with
        /// version numbers 1, 0, 0, 0. The output count also sets the maximum number of outputs per
        /// input. For example, passing ("X", 3) gives three outputs named from "out" and allows 1
        /// to 3 outputs per input.
        /// </summary>
        internal static DSPSchema CreateKh6Schema(string inlabel, int outputCount) {
            var sampleRates = new List<int>
            {
                48000
            };
            return CreateDspSchema(
                InputSchemaFactory.CreateInputSchema("in", 1),
                OutputSchemaFactory.CreateOutputSchema("out", outputCount),
                ChannelSchemaFactory.CreateChannelSchemaWithGainDelay(1, 0, 0.001, 48000),
                ChannelSchemaFactory.CreateChannelSchemaWithGainFir(1, 1, sampleRates[0], 384, 10, 0),
                1, outputCount,
                inlabel, DspTypeInfoFactory.CreateTypeInfo(inlabel, 1, 0, 0, 0));
        }

        #endregion
    }

    #region Misc Types

    public static class DspTypeInfoFactory {
        /// <summary>
        /// UniqueTypeName is the key that SchemaRepository compares against
        /// ChannelInfo.Schema.UniqueID when it matches configurations to schemas.
        /// </summary>
        public static DSPTypeInfo CreateTypeInfo(string name, int reference, int major,
            int minor, int micro) {
            return new DSPTypeInfo {
                UniqueTypeName = name,
                VersionNo = VersionFactory.CreateVersion(reference, major, minor, micro)
            };
        }

        internal static DSPTypeInfo CreateBelrerexTestATypeInfo() {
            return CreateTypeInfo("belrerex_test_dspA", 1, 0, 0, 0);
        }

        internal static DSPTypeInfo CreateBelrerexTestBTypeInfo() {
            return CreateTypeInfo("belrerex_test_dspB", 1, 0, 1, 0);
        }

        internal static DSPTypeInfo CreateKh6TypeInfo() {
            return CreateTypeInfo("KH6", 1, 0, 0, 0);
        }

        internal static DSPTypeInfo CreateKh82TypeInfo() {
            return CreateTypeInfo("KH6", 1, 0, 0, 0);
        }
    }

    #endregion
    
    public static class FirLimitsFactory {
        /// <summary>
        /// The parameters map one to one onto the FIRLimits properties in the order sample rate,
        /// minimum taps, maximum taps.
        /// </summary>
        public static FIRLimits CreateFirLimits(int sampleRate, int minTaps, int maxTaps) {
            return new FIRLimits() {
                SampleRate = sampleRate,
                MinTaps = minTaps,
                MaxTaps = maxTaps
            };
        }
    }

    #endregion
}
