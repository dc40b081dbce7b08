/*
 * Exposes the box array model's project elements as an indexed store. An element index picks
 * Definition.Elements[index], and a second index picks a filter set in that element's filter bank.
 * Reads come straight from the filter bank, while each write builds a change through ChangeTo and
 * applies it to the project's Parameters. An unknown filter or configuration name throws
 * ArgumentException.
 */
using System;
using System.Linq;
using s4sogll;
using Geometry;

namespace Licensing;

internal class SubArrayAdapter : IIndexedStore
{
    private readonly BoxArrayModel model;

    public SubArrayAdapter(BoxArrayModel subArray)
    {
        model = subArray;
        ArgumentGuard.ThrowIfNullNamed(subArray, nameof(subArray));
    }

    public void SetLabel(int index, int bx, string selectedType)
    {
        var subarray = GetSubArray(index);
        // The new filter is looked up by name among the set's input filters, and GetSubArray runs
        // again inside that lookup for the same index.
        var filterOperation = subarray.FilterBank.Sets[bx].Filter.ChangeTo(GetFilterDefinition(index, bx, selectedType));
        model.GllProject.Parameters.Apply(filterOperation);
    }

    public string GetLabel(int index, int bx)
    {
        return GetSubArray(index).FilterBank.Sets[bx].Filter.Selected.Key;
    }

    public int GetCount(int index)
    {
        return GetSubArray(index).FilterBank.Sets.Count();
    }

    public void SetName(int index, string inputConfName)
    {
        TimedSample subArray = GetSubArray(index);
        // The configuration is looked up in the element's own Definition.InputConfigurations.
        var inputConfiguration = subArray.FilterBank.ChangeTo(GetInputConfiguration(inputConfName, subArray));
        model.GllProject.Parameters.Apply(inputConfiguration);
    }

    public string GetName(int index)
    {
        return GetSubArray(index).FilterBank.Configuration.Path;
    }

    public int GetIndex(int index, int bx)
    {
        // Returns how many filters the set's input offers, not a position; SourceArray treats 0 as
        // a set with no choice.
        return GetSubArray(index)
            .FilterBank.Sets[bx].Input.Filters.Count;
    }

    private InputFilter GetFilterDefinition(int index, int bx, string filterDefinitionName)
    {
        InputFilter filterDefinition;
        if (!GetSubArray(index)
                .FilterBank.Sets[bx].Input.Filters.TryGetValue(filterDefinitionName, out filterDefinition))
            throw new ArgumentException(
                "A filter definition with the key " + filterDefinitionName + " does not exist.");

        return filterDefinition;
    }

    private TimedSample GetSubArray(int index)
    {
        return model.GllProject.Definition.Elements[index];
    }

    private static InputConfiguration GetInputConfiguration(string key, TimedSample subArray)
    {
        InputConfiguration inputConfiguration;
        if (!subArray.Definition.InputConfigurations.TryGetValue(key, out inputConfiguration))
            throw new ArgumentException("An input configuration with the key " + key + " does not exist.");

        return inputConfiguration;
    }
}
