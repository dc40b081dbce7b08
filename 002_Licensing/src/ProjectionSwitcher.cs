/*
 * Keeps a projection scope pointed at the projection for the currently selected value and rebuilds
 * it whenever the selection changes.
 */
using System;
using Geometry;

namespace Licensing
{
	/// <summary>
	/// Automatically update an area to project onto.
	/// </summary>
	internal class ProjectionSwitcher
	{
		// Private instance readonly
		private readonly IValueHolder3 selection;
		private readonly IPartScope target;
		private readonly IPartResolver resolver;
		
		// Private instance fields
		private IScope2 current = default(IScope2);

		// Constructor
		public ProjectionSwitcher(IValueHolder3 valueHolder, IPartResolver partResolver, IPartScope scope)
		{
			ArgumentGuard.ThrowIfNull (valueHolder);
			ArgumentGuard.ThrowIfNull (partResolver);
			ArgumentGuard.ThrowIfNull (scope);
			selection = valueHolder;
			target = scope;
			resolver = partResolver;
			selection.ValueChanged 	+= OnValueChanged;
			// Called once at construction, so the scope has a source before any change occurs.
			OnValueChanged (valueHolder.Value);
		}

		// Private instance methods
		private void OnValueChanged(Object value)
		{
			// The old projection is disposed before the new one is resolved; a null value or an
			// unresolved tag falls back to an empty PlotModel, so SetSource never receives null.
			DisposeCurrent ();
			current = null;
			if(null != value) {
				current = resolver.Create(value);
			}
			if(null == current) {
				current = new PlotModel ();
			}
			target.SetSource(current);
		}

		private void DisposeCurrent()
		{
			if(null != current) {
				current.Dispose();
			}
		}
	}
}
