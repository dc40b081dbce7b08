/*
 * Shows the results button only while some group or preset has a tag equal to the selected value,
 * and rechecks this on every selection change. A click runs a mapping calculation on the
 * renderable that the hit tester finds for the selection, or on a freshly created one. On
 * completion a newly created renderable is formatted onto the selection before a refresh is
 * requested. On failure the selection is refreshed instead.
 */
using System.Collections.Generic;
using System.Linq;

#pragma warning disable 1591

namespace Licensing
{
	internal class ResultsSynchronizer : IObjectSource
	{
		private readonly s4fgi.IResultsView                    view;
		private readonly IValueHolder3                 selection;
		private readonly IObservableSeries<IGroupNode2> groups;
		private readonly IObservableSeries<IPresetSource> presets;
		private readonly IHitTester2                   hitTester;
		private readonly ICommandSink                  commandSink;
		private readonly IRunHandleFactory             runFactory;
		private readonly IRenderableFactory            renderableFactory;
		private IRenderable renderable;
		/// <summary>
		/// Set by each click and read by OnCompleted to decide whether the renderable must be
		/// formatted onto the selection.
		/// </summary>
		private bool found;

		public ResultsSynchronizer(s4fgi.IResultsView resultsView, IRunHandleFactory runHandleFactory, IValueHolder3 valueHolder, IObservableSeries<IGroupNode2> groupSeries,
		IObservableSeries<IPresetSource> presetSeries, IHitTester2 tester, ICommandSink sink, IRenderableFactory factory)
		{
			view = resultsView;
			view.ButtonClicked += Recalculate;
			runFactory = runHandleFactory;
			selection = valueHolder;
			selection.ValueChanged += OnValueChanged;
			groups = groupSeries;
			presets = presetSeries;
			hitTester = tester;
			commandSink = sink;
			renderableFactory = factory;
			// Sets the button's initial visibility from the current selection before any change
			// arrives.
			UpdateState();
		}

		public IEnumerable<object> GetItems()
		{
			return view.GetToolbarItems();
		}

		private void Recalculate()
		{
			found = hitTester.TryHit(selection.Value, out renderable);
			if(!found)
			{
				renderable = renderableFactory.CreateRenderable();
			}

			IRunHandle run = runFactory.CreateMappingCalculation(renderable);
			// Handlers are attached before Start so that a run finishing at once is still
			// observed.
			run.Failed += OnFailed;
			run.Completed += OnCompleted;
			run.Start();
		}

		private void OnFailed()
		{
			commandSink.RefreshSelected(selection.Value);
			commandSink.RequestRefresh();
		}

		private void OnCompleted()
		{
			if(!found)
			{
				commandSink.FormatSelected(selection.Value, renderable);
			}
			
			commandSink.RequestRefresh();
		}

		private void UpdateState()
		{
			bool groupMatches = groups.Items.Any(HasSameTag);
			bool presetMatches = presets.Items.Any(HasSameTag);
			if(groupMatches || presetMatches)
			{
				view.ShowButton();
			}
			else
			{
				view.HideButton();
			}
		}

		private void OnValueChanged(object value)
		{
			UpdateState();
		}

		private bool HasSameTag(IGroupNode2 group)
		{
			// Compared with ==, against the selection's current value at call time.
			return group.Tag == selection.Value;
		}

		private bool HasSameTag(IPresetSource preset)
		{
			return preset.Tag == selection.Value;
		}
	}
}
