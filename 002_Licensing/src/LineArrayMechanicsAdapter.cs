/*
 * Presents a mechanics model as the plugin's line-array mechanics. It reads IsFlown and Elements
 * straight from the model and turns the model's AnglesChanged and SelectionChanged events into
 * ElementsChanged and IsFlownChanged.
 */
using System;
using System.Collections.Generic;
using BRASATRA.Plugin.LineArrayMechanics;

namespace Licensing
{
    internal class LineArrayMechanicsAdapter : ILineArrayMechanics
    {
        private readonly IMechanicsModel mechanicsModel;

        public LineArrayMechanicsAdapter(IMechanicsModel appState)
        {
            mechanicsModel = appState;
            // Handlers are attached here and not detached anywhere in this class, so the model's
            // events keep a reference to this adapter.
            this.mechanicsModel.AnglesChanged += this.OnAnglesChanged;
            this.mechanicsModel.SelectionChanged += this.OnSelectionChanged;
        }

        /// <summary>
        /// IsFlown mirrors the model's IsReady, and IsFlownChanged is raised on the model's
        /// SelectionChanged.
        /// </summary>
        public bool IsFlown => this.mechanicsModel.IsReady;

        public IEnumerable<IElement> Elements => this.mechanicsModel.Elements;

        public event Action ElementsChanged;

        public event Action IsFlownChanged;

        private void OnAnglesChanged()
        {
            EventRunner.EventRaiser.Raise(ElementsChanged);
        }

        private void OnSelectionChanged()
        {
            EventRunner.EventRaiser.Raise(IsFlownChanged);
        }
    }
}
