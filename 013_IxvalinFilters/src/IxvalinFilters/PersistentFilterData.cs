/*
 * Saves and restores the filter model as a BinaryFormatter-serialized List of strings. The layout
 * is: [0] low lift counter, [1] high lift counter, [2] set type name, [3] active low-frequency
 * label, [4] filter count N, [5..4+N] filter labels, [5+N] lift count M, then M lift values from
 * [6+N]. Restoring replays the values through the set-type, low-frequency and high-frequency
 * operations, so the DSP filters are updated as well as the model. Deserialization goes through a
 * binder that admits only a List of strings.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using BRASATRA.Plugin.Persistence;

namespace IxvalinFilters
{
    internal class PersistentFilterData : IPersistentData
    {
        private readonly IFilterController _model;
        private readonly IFilterSetSelector _changeFilterSetTypeOperation;
        private readonly IFilterBinder _changeHighFrequencyFilterOperation;
        private readonly IFilterNotifier _changeLowFrequencyFilterOperation;
        
        public PersistentFilterData(
            IFilterController model,
            IFilterSetSelector changeFilterSetTypeOperation,
            IFilterBinder changeHighFrequencyFilterOperation,
            IFilterNotifier changeLowFrequencyFilterOperation)
        {
            ArgumentChecks.ThrowIfNullNamed(model, "model");
            ArgumentChecks.ThrowIfNullNamed(changeFilterSetTypeOperation, "changeFilterSetTypeOperation");
            ArgumentChecks.ThrowIfNullNamed(changeHighFrequencyFilterOperation, "changeHighFrequencyFilterOperation");
            ArgumentChecks.ThrowIfNullNamed(changeLowFrequencyFilterOperation, "changeLowFrequencyFilterOperation");
            
            _model = model;
            _changeFilterSetTypeOperation = changeFilterSetTypeOperation;
            _changeHighFrequencyFilterOperation = changeHighFrequencyFilterOperation;
            _changeLowFrequencyFilterOperation = changeLowFrequencyFilterOperation;
        }

        public byte[] Data
        {
            get
            {
                var outputList = new List<string>();
                outputList.Add(_model.LowFrequencyLiftCounter.ToString());
                outputList.Add(_model.HighFrequencyLiftCounter.ToString());
                // Enum ToString yields the member name, which the setter compares against Local
                // and Rdnet.
                outputList.Add(_model.SelectedSet.SelectedFilterSet.ToString());
                outputList.Add(_model.ActiveFilter.Label);
                outputList.Add(_model.Filters.Count.ToString());
                outputList.AddRange(_model.Filters.Select(f => f.Label));
                outputList.Add(_model.LiftValues.Count.ToString());
                outputList.AddRange(_model.LiftValues.Select(v => v.ToString()));
                
                return ToByteArray(outputList);
            }
            set
            {
                // The binder lets only a List of strings through, so the cast here yields that
                // list.
                var list = FromByteArray(value) as List<string>;

                _model.LowFrequencyLiftCounter = int.Parse(list[0]);
                _model.HighFrequencyLiftCounter = int.Parse(list[1]);
                
                // The set type is selected before the labels are applied, because selecting Local
                // can rewrite labels and push filters; the stored labels then replace whatever
                // that step produced.
                if (list[2] == IXVALIN.Filters.Model.FilterSetTypes.Local.ToString())
                {
                    _changeFilterSetTypeOperation.SelectFilterSet(IXVALIN.Filters.Model.FilterSetTypes.Local);
                }
                else if (list[2] == IXVALIN.Filters.Model.FilterSetTypes.Rdnet.ToString())
                {
                    _changeFilterSetTypeOperation.SelectFilterSet(IXVALIN.Filters.Model.FilterSetTypes.Rdnet);
                }
                else
                {
                    throw new InvalidOperationException("Unknown filter set type!");
                }
                _changeLowFrequencyFilterOperation.Notify(list[3]);
                
                var highFrequencyFilterCount = int.Parse(list[4]);
                // Restoring never resizes the model, so saved data with a different number of
                // boxes is rejected. This happens after the set type and low-frequency label have
                // already been applied.
                if (highFrequencyFilterCount != _model.Filters.Count)
                {
                    throw new InvalidOperationException("The number of high frequency filter values in the persistence data that is loaded must match to current number of boxes!");
                }
                for (var i = 0; i < highFrequencyFilterCount; i++)
                {
                    // Bind also rewrites each channel's lift value; those values are replaced by
                    // the stored lift list assigned at the end.
                    _changeHighFrequencyFilterOperation.Bind(_model.Filters[i], list[i + 5]);
                }

                // For example, with N = 2, the labels are at [5] and [6], the lift count is at
                // [7], and the lifts start at [8], matching index + 2 + 6.
                var outputLiftCount = int.Parse(list[5 + highFrequencyFilterCount]);
                
                var outputLifts = new List<int>();
                var index = 0;
                while (index < outputLiftCount)
                {
                    var lift = int.Parse(list[index + highFrequencyFilterCount + 6]);
                    outputLifts.Add(lift);
                    ++index;
                }
                _model.LiftValues = outputLifts;
            }
        }

        /// <summary>
        /// Serializes the string list into memory and returns a copy of the stream's bytes.
        /// </summary>
        private byte[] ToByteArray(object obj)
        {
            byte[] result;
            using (MemoryStream memoryStream = new MemoryStream())
            {
                var binaryFormatter = new BinaryFormatter();
                binaryFormatter.Serialize(memoryStream, obj);
                memoryStream.Flush();

                result = memoryStream.ToArray();
            }
            return result;
        }

        private object FromByteArray(byte[] byteArray)
        {
            object result;
            using (MemoryStream memoryStream = new MemoryStream(byteArray))
            {
                result = new BinaryFormatter { Binder = new StringListBinder() }.Deserialize(memoryStream);
            }
            return result;
        }

        /// <summary>
        /// The type is matched by name prefix: a List of String from mscorlib binds to
        /// List&lt;string&gt;, and any other type throws a SerializationException, so no other
        /// object is built.
        /// </summary>
        private sealed class StringListBinder : SerializationBinder
        {
            public override Type BindToType(string assemblyName, string typeName)
            {
                if (typeName != null && assemblyName != null &&
                    typeName.StartsWith("System.Collections.Generic.List`1[[System.String,", StringComparison.Ordinal) &&
                    assemblyName.StartsWith("mscorlib", StringComparison.Ordinal))
                {
                    return typeof(List<string>);
                }
                throw new SerializationException("Unexpected type in persistent data: " + typeName);
            }
        }
    }
}
