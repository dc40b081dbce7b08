/*
 * Rebuilds a sound source's track from an ordered list of elements: the first element's type
 * selects an entry in the project's Inputs and each later element's type selects one in Outputs.
 * Each segment is then shifted by its element's angle to the next element. Filtering is
 * neutralised: the session is set to bypass, every output filter gets a flat transfer function,
 * and each subarray state is reset. A project-changed notification is raised last, after all edits
 * are in place.
 */
namespace Licensing
{
    using global::Geometry;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel.Composition;
    using System.Linq;

    /// <summary>
    /// Implements a linear line-array plugin
    /// </summary>
    [Export]
    internal class ArrayGeometryUpdater : IElementLayout
    {
        /// <summary>
        /// Update configuration
        /// </summary>
        /// <param name="elementsWithAngles">The elements with the angle to their next element.</param>
        /// <param name="soundSource">The sound source to update.</param>
        public void ApplyElementAngles(IEnumerable<BRASATRA.Plugin.LineArrayElements.IElementWithAngle> elementsWithAngles, IEditableSoundSource soundSource)
        {
            var elements = elementsWithAngles.ToArray();
            var currentProject = soundSource.Table;
            var initializer = soundSource.Track;
            // First() throws when the sequence is empty, so at least one element is required.
            var ecm = currentProject.Inputs[elements.First().TypeId];
            var elementConfigs = elements
                .Skip(1)
                .Select(e => currentProject.Outputs[e.TypeId]);

            // Index is the count of the non-first elements; for four elements it is 3.
            initializer.Index = elementConfigs.Count();
            initializer.Insert(ecm, elementConfigs);

            // The last element has no next element, so its angle is never applied.
            for (var i = 0; i < elements.Length - 1; i++)
            {
                initializer.Segments[i].Shift(elements[i].AngleToNextElement);
            }

            soundSource.Session.Mode = SoundSourceNetwork.FilterMode.Bypass;

            for (int i = 0; i < soundSource.Session.OutputFilterProcessors.Count; i++)
            {
                var supp = soundSource.Session.OutputFilterProcessors[i].Filter.TransferFunction;
                // Keeps the context and length but sets every point to the complex value 1+0i, a
                // unity gain.
                soundSource.Session.OutputFilterProcessors[i].Filter.TransferFunction = new s4si.TransferFunction(supp.Context, Enumerable.Repeat(new System.Numerics.Complex(1, 0), supp.Length).ToList());
            }

            // Make sure any subarray filter is deactivated (with no LS).
            foreach (var subarray in soundSource.Track.Style.States)
            {
                subarray.Position = 0;

                // Reset the input filter to its first definition.
                var tmpFilterDef = subarray.Clock;

                tmpFilterDef.SelectedName = tmpFilterDef.Channels.First().Key;
                foreach (var tmpFilterSetDef in tmpFilterDef.Parameters)
                {
                    // Falls back to an empty string when a parameter has no filters.
                    tmpFilterSetDef.Value = tmpFilterSetDef.Filters.FirstOrDefault()?.Key ?? string.Empty;
                }
            }

            soundSource.OnProjectChanged(this, Option.HeightLimitChanged, BRASATRA.Focus.Model.ProjectChangedStage.FromGUI);
        }
    }
}
