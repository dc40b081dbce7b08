/*
 * Shows a pointer position in the status bar and, while a position is active, also the level
 * computed for the sample held in the level spectra group. The constructor builds one mapping
 * point and one level spectra group and hands both to a worker chain. Write moves the mapping
 * point, and the Changed handler reads the group back. Flush ends the active state so later
 * changes are ignored, and Dispose detaches the handler before disposing the worker.
 */
using System.Linq;
using S4.Core;
using Geometry;


namespace Licensing
{
	internal class DirectSoundController : Licensing.IBatchWriter2, System.IDisposable
	{
		private readonly Licensing.IConfigurable mappingPoint;
		private readonly Licensing.IItemGroup levelSpectra;
		private readonly Licensing.IDocumentState project;
		private readonly Licensing.IThreadWorker worker;
		private readonly Licensing.IFadeController statusBar;
		/// <summary>
		/// Set by Write and cleared by Flush; while it is false, level spectra changes do not reach
		/// the status bar.
		/// </summary>
		private bool isActive;
		public DirectSoundController(Licensing.IFadeController statusBar, Licensing.IDocumentState project, Licensing.ISettingsSource mappingSettings, Licensing.IConfigFactory mappingPointDataObjectFactory, Licensing.IItemGroupProvider levelSpectraDataObjectFactory, Licensing.IValidity simulationSettings, Licensing.IWorkerFactory directSoundCalculationChainFactory, Licensing.ISolverFactory directSoundCalculatorFactory)
		{
			Validation.ArgumentGuard.ThrowIfNullNamed(directSoundCalculatorFactory, "directSoundCalculatorFactory");
			Validation.ArgumentGuard.ThrowIfNullNamed(statusBar, "statusBar");
			Validation.ArgumentGuard.ThrowIfNullNamed(project, "project");
			Validation.ArgumentGuard.ThrowIfNullNamed(mappingSettings, "mappingSettings");
			Validation.ArgumentGuard.ThrowIfNullNamed(mappingPointDataObjectFactory, "mappingPointDataObjectFactory");
			Validation.ArgumentGuard.ThrowIfNullNamed(levelSpectraDataObjectFactory, "levelSpectraDataObjectFactory");
			Validation.ArgumentGuard.ThrowIfNullNamed(simulationSettings, "simulationSettings");
			Validation.ArgumentGuard.ThrowIfNullNamed(directSoundCalculationChainFactory, "directSoundCalculationChainFactory");
			this.statusBar = statusBar;
			this.project = project;
			mappingPoint = mappingPointDataObjectFactory.CreateDataObject(Licensing.ViewFlags2.OptionA);
			levelSpectra = levelSpectraDataObjectFactory.Create();
			// The mapping point and level spectra group passed here are the same instances this
			// class later writes to and listens on, so the worker and this class share state
			// through them.
			worker = directSoundCalculationChainFactory.Create(simulationSettings, mappingPoint, levelSpectra, new Licensing.NullProgress(), directSoundCalculatorFactory.Create(), false, System.Threading.ThreadPriority.Normal);
			levelSpectra.Changed += OnLevelSpectraChanged;
		}
		public void Write(EventRunner.Point3D point)
		{
			mappingPoint.Position = point;
			isActive = true;
			// Only coordinates are shown here; the level text comes from OnLevelSpectraChanged
			// when the group changes while active.
			statusBar.ShowPoint(ToDisplayCoordinates(point));
		}
		public void Flush()
		{
			if (isActive)
			{
				isActive = false;
			}
		}
		public void Dispose()
		{
			levelSpectra.Changed -= OnLevelSpectraChanged;
			worker.Dispose();
		}
		private void OnLevelSpectraChanged()
		{
			if (!isActive)
			{
				return;
			}
			if (!levelSpectra.Items.Any())
			{
				return;
			}
			// Single throws if the group holds more than one sample, so exactly one sample is
			// expected here; an empty group was already skipped above.
			Licensing.Sample sample = levelSpectra.Items.Single();
			double level = project.ValueFunction(sample);
			statusBar.ShowPointWithValue(ToDisplayCoordinates(new EventRunner.Point3D(sample.Position.X, sample.Position.Y, sample.Position.Z)), level);
		}
		private static EventRunner.Point3D ToDisplayCoordinates(EventRunner.Point3D point)
		{
			double x = Persistence2.OffsetTracker.SubtractOffsetX(point.X);
			double y = Persistence2.OffsetTracker.SubtractOffsetY(point.Y);
			return new EventRunner.Point3D(x, y, point.Z);
		}
	}
}
