/*
 * Holds the dependencies shared by every calculation and takes the per-calculation inputs in
 * Create. Create passes both to the LevelMappingCalculation constructor in that constructor's
 * parameter order.
 */
using System;
using System.Threading;
using s4fgi;

namespace Licensing
{
	/// <summary>
	/// Creates instances of <see cref="LevelMappingCalculation"/>.
	/// </summary>
	internal class LevelMappingCalculationFactory : IJobRunnerFactory
	{
		private readonly IRenderableSource airPropertiesDataObject;
		private readonly GuiFramework guiFramework;
		private readonly IFormulaEvaluator resampleHelper;
		private readonly IProvider2 resultFrequenciesDataObject;
		private readonly IRange soundPressureSummationSettingsDataObject;

		public LevelMappingCalculationFactory(
			IRenderableSource airPropertiesDataObject,
			IProvider2 resultFrequenciesDataObject,
			IFormulaEvaluator resampleHelper,
			IRange soundPressureSummationSettingsDataObject,
			GuiFramework guiFramework
			)
		{
			// Shared dependencies are not checked here. A null one surfaces as an
			// ArgumentNullException from the LevelMappingCalculation constructor on the first
			// Create.
			this.airPropertiesDataObject = airPropertiesDataObject;
			this.resultFrequenciesDataObject = resultFrequenciesDataObject;
			this.resampleHelper = resampleHelper;
			this.soundPressureSummationSettingsDataObject = soundPressureSummationSettingsDataObject;
			this.guiFramework = guiFramework;
		}

		public IJobRunner Create(
			IDataModel targetPoints,
			IValidity settings,
			IItemGroup outputSpectra,
			IGainHandle calculationProgress,
			ISolver directSoundCalculator,
			bool runCalculationsInitially, 
			ThreadPriority threadPriority)
		{
			// Per-call arguments are checked before construction, so the exception names the
			// factory's parameter, such as targetPoints rather than mappingPointsDataObject.
			if (targetPoints == null) throw new ArgumentNullException("targetPoints");
			if (settings == null) throw new ArgumentNullException("settings");
			if (outputSpectra == null) throw new ArgumentNullException("outputSpectra");
			if (calculationProgress == null) throw new ArgumentNullException("calculationProgress");
			if (directSoundCalculator == null) throw new ArgumentNullException("directSoundCalculator");
			// Unless ThreadStartDeferred is set, the new calculation calls InitializeScheduler
			// inside its constructor, before Create returns.
			return new LevelMappingCalculation(targetPoints, airPropertiesDataObject, settings,
					resultFrequenciesDataObject, resampleHelper, outputSpectra,
					soundPressureSummationSettingsDataObject, calculationProgress, guiFramework, directSoundCalculator,
					runCalculationsInitially, threadPriority);
		}
	}
}
