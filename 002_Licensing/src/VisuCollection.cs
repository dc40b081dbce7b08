/*
 * Keeps one child visual per model of an observable series, each created through the resolver. The
 * models present at construction get their visuals in the constructor. Added models get new
 * visuals that are reported in one batch. For removed models, the visuals are reported as removed
 * first and then disposed and dropped from the dictionary.
 */
namespace Licensing
{
	using System.ComponentModel.Composition;
	using System;
	using System.Collections.Generic;

	class VisuCollection<TModel> : s4dtd.VisualBase where TModel : ITaggable
	{
		private readonly IResolver2<TModel> visuFactory;
		private readonly Dictionary<TModel, s4dtg.IChartElement> visuals = new Dictionary<TModel, s4dtg.IChartElement>();

		public VisuCollection( 
			IObservableSeries<TModel> models,
			IResolver2<TModel> visuFactory)
		{
			if (visuFactory == null)
			{
				throw new ArgumentNullException("Cannot create without visu factory.");
			}
			this.visuFactory = visuFactory;
			foreach (var model in models.Items)
			{
				var visu = visuFactory.CreateVisu(model);
				// Dictionary.Add throws if the same model appears twice.
				this.visuals.Add(model, visu);
			}
			models.ItemsAdded += this.OnModelsAdded;
			models.ItemsRemoved += this.OnModelsRemoved;
		}

		/// <summary>
		/// Children is a live view of the dictionary values, so it reflects later additions and
		/// removals.
		/// </summary>
		public override ICollection<s4dtg.IChartElement> Children => this.visuals.Values;

		private void OnModelsRemoved(IEnumerable<TModel> models)
		{
			var removed = new List<s4dtg.IChartElement>();
			foreach (TModel model in models)
            {
                // The indexer throws KeyNotFoundException for a model that has no visual.
                removed.Add(this.visuals[model]);
			}
			// The removal is reported before any visual is disposed or dropped from the
			// dictionary.
			this.OnChildrenRemoved(removed);
            foreach (TModel model in models)
            {
                (this.visuals[model] as IBackground).Dispose();
                this.visuals.Remove( model);
            }
        }

		private void OnModelsAdded(IEnumerable<TModel> models)
		{
			List<s4dtg.IChartElement> visus = new List<s4dtg.IChartElement>();
			foreach (var model in models) {
				IBackground visu = this.visuFactory.CreateVisu( model);
                visus.Add(visu);
                this.visuals.Add(model, visu );
            }
            // All new visuals are registered in the dictionary before the single batch
            // notification is raised.
            this.OnChildrenAdded(visus);
        }
    }
}
