/*
 * Runs a direct-sound level calculation over a set of mapping points, as an agent whose output is
 * the level spectra group. UpdateSink copies the inputs registered through Run under a lock at the
 * start of each pass. It then groups the points by the lowest flag of their Resolution, handles
 * the groups in ascending order, and works through each group in batches. In each batch, every
 * input's spectra go through the solver, and two per-point dictionaries collect power sums and,
 * when summation is active, complex spectrum sums. These are then turned into dB coefficients on
 * each point. After each group the output receives every point finished so far, and progress is
 * reported through guiFramework.Invoke.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using s4fgi;
using S4.Core.Data.Objects;
using Signals;

namespace Licensing
{
	internal class LevelMappingCalculation : Agents.Agent, IJobRunner, IMappingSink, IDisposable
	{
		/// <summary>
		/// Used as the upper bound on the number of points in one batch.
		/// </summary>
		private const int TimedOutCalculationFinalizeTimeout = 100;
		/// <summary>
		/// Used as the poll interval when the calculation is asked to run initially.
		/// </summary>
		private const int ChangedInputTriggeredCalculationFinalizeTimeout = 300;
		private readonly IDataModel mappingPointsDataObject;
		private readonly IRenderableSource airPropertiesDataObject;
		private readonly IValidity simulationSettingsDataObject;
		private readonly IProvider2 resultFrequenciesDataObject;
		private readonly IFormulaEvaluator resampleHelper;
		private readonly IItemGroup levelSpectraDataObject;
		private readonly IRange soundPressureSummationSettingsDataObject;
		private readonly IGainHandle calculationProgress;
		private readonly GuiFramework guiFramework;
		/// <summary>
		/// Inputs added by Run and removed by Cancel, keyed by node; a pass reads them only through
		/// a copy taken under the lock.
		/// </summary>
		private readonly Dictionary<IExportableNode, SoundSourceData> directSoundCalculationInputs =
			new Dictionary<IExportableNode, SoundSourceData>();
		private readonly object directSoundCalculationInputsSync = new object();
		/// <summary>
		/// Per-point running sum of linear power for each result frequency. It is rebuilt for every
		/// batch and cleared when the pass ends.
		/// </summary>
		private readonly Dictionary<Sample, double[]> simulationPointSplSums = new Dictionary<Sample, double[]>();
		/// <summary>
		/// Per-point running complex sum of the solver's transfer functions, filled only while the
		/// summation settings are active.
		/// </summary>
		private readonly Dictionary<Sample, TransferFunction> simulationPointSpectra = new Dictionary<Sample, TransferFunction>();
		/// <summary>
		/// Reference amplitude passed to every dB and linear conversion in this class, each with a
		/// -200 floor.
		/// </summary>
		private readonly GainValue referenceAmplitude = new GainValue(2.828427);
		private readonly bool calculationAborted;
		/// <summary>
		/// Index of the result frequency nearest the summation threshold; it stays 0 unless
		/// summation is active.
		/// </summary>
		private int onAxisFrequencyIndex;
		/// <summary>
		/// Rises from 0 to 1 over a whole pass: each batch adds its share of all points, and every
		/// point belongs to exactly one group.
		/// </summary>
		private float overallProgress;
		/// <summary>
		/// Rises from 0 to 1 within one precedence group and is reset when the next group starts.
		/// </summary>
		private float inputProgress;

		/// <summary>
		/// Static, so it applies to every calculation constructed while it is set; when true, the
		/// constructor does not call InitializeScheduler.
		/// </summary>
		private static bool threadStartDeferred;

		public static bool ThreadStartDeferred
		{
			get { return threadStartDeferred; }
			set { threadStartDeferred = value; }
		}

		/// <summary>
		/// True when the current cancellation token is signalled or calculationAborted is set; it
		/// is checked before each input in every batch.
		/// </summary>
		private bool canceled
		{
			get
			{
				Boolean foundIsCanceled;
				{
					if (CurrentCancellationToken.IsCancellationRequested)
						return true;
					foundIsCanceled = calculationAborted;
				}
				return foundIsCanceled;
			}
		}

		private readonly ISolver directSoundCalculator;

		public LevelMappingCalculation(
			IDataModel mappingPointsDataObject,
			IRenderableSource airPropertiesDataObject,
			IValidity simulationSettingsDataObject,
			IProvider2 resultFrequenciesDataObject,
			IFormulaEvaluator resampleHelper,
			IItemGroup levelSpectraDataObject,
			IRange soundPressureSummationSettingsDataObject,
			IGainHandle calculationProgress,
			GuiFramework guiFramework,
			ISolver directSoundCalculator,
			bool runCalculationsInitially,
			ThreadPriority priority
		) : base((Agents.IWorkItem)levelSpectraDataObject)
		{
			if (mappingPointsDataObject == null) throw new ArgumentNullException("mappingPointsDataObject");
			if (airPropertiesDataObject == null) throw new ArgumentNullException("airPropertiesDataObject");
			if (simulationSettingsDataObject == null) throw new ArgumentNullException("simulationSettingsDataObject");
			if (resultFrequenciesDataObject == null) throw new ArgumentNullException("resultFrequenciesDataObject");
			if (resampleHelper == null) throw new ArgumentNullException("resampleHelper");
			if (levelSpectraDataObject == null) throw new ArgumentNullException("levelSpectraDataObject");
			if (soundPressureSummationSettingsDataObject == null) throw new ArgumentNullException("soundPressureSummationSettingsDataObject");
			if (calculationProgress == null) throw new ArgumentNullException("calculationProgress");
			if (guiFramework == null) throw new ArgumentNullException("guiFramework");
			if (directSoundCalculator == null) throw new ArgumentNullException("directSoundCalculator");

			this.mappingPointsDataObject = mappingPointsDataObject;
			this.airPropertiesDataObject = airPropertiesDataObject;
			this.simulationSettingsDataObject = simulationSettingsDataObject;
			this.resultFrequenciesDataObject = resultFrequenciesDataObject;
			this.resampleHelper = resampleHelper;
			this.levelSpectraDataObject = levelSpectraDataObject;
			this.soundPressureSummationSettingsDataObject = soundPressureSummationSettingsDataObject;
			this.calculationProgress = calculationProgress;
			this.guiFramework = guiFramework;
			this.directSoundCalculator = directSoundCalculator;
			Priority = priority;

			// Registers the five shared data objects as agent sources; the sources for each input
			// are added later by Run.
			AddSource((Agents.IWorkItem)airPropertiesDataObject);
			AddSource((Agents.IWorkItem)mappingPointsDataObject);
			AddSource((Agents.IWorkItem)simulationSettingsDataObject);
			AddSource((Agents.IWorkItem)resultFrequenciesDataObject);
			AddSource((Agents.IWorkItem)soundPressureSummationSettingsDataObject);

			// Only a calculation asked to run initially gets its poll interval set, to 300.
			if (runCalculationsInitially)
			{
				SetPollInterval(ChangedInputTriggeredCalculationFinalizeTimeout);
			}

			if (!ThreadStartDeferred)
				InitializeScheduler();
		}

		/// <summary>
		/// Registers the node and its input delays as agent sources and stores its data; a second
		/// Run for the same node replaces the stored entry.
		/// </summary>
		public void Run(IExportableNode directSoundCalculationInput,
			SoundSourceData directSoundCalculationAlgorithmInput)
		{
			lock (directSoundCalculationInputsSync)
			{
				AddSource((Agents.IWorkItem)directSoundCalculationInput);
				AddSource((Agents.IWorkItem)directSoundCalculationAlgorithmInput.SoundSourceInputDelays);
				AddSource((Agents.IWorkItem)directSoundCalculationAlgorithmInput.SoundSourceInputDelays);
				directSoundCalculationInputs[directSoundCalculationInput] = directSoundCalculationAlgorithmInput;
			}
		}

		/// <summary>
		/// Undoes Run for one node; the dictionary indexer throws KeyNotFoundException for a node
		/// that was never added.
		/// </summary>
		public void Cancel(IExportableNode directSoundCalculationInput)
		{
			lock (directSoundCalculationInputsSync)
			{
				RemoveSource((Agents.IWorkItem)directSoundCalculationInput);
				RemoveSource((Agents.IWorkItem)directSoundCalculationInputs[directSoundCalculationInput].SoundSourceInputDelays);
				RemoveSource((Agents.IWorkItem)directSoundCalculationInputs[directSoundCalculationInput].SoundSourceInputDelays);
				directSoundCalculationInputs.Remove(directSoundCalculationInput);
			}
		}

		protected override void Terminate()
		{
		}

		/// <summary>
		/// Each Raise method passes its progress call to guiFramework.Invoke instead of touching
		/// calculationProgress directly.
		/// </summary>
		private void RaiseCalculationStartedEvent()
		{
			guiFramework.Invoke(() => calculationProgress.Increase());
		}

		private void RaiseCalculationEndedEvent()
		{
			guiFramework.Invoke(() => calculationProgress.Reset2());
		}

		private void RaiseCalculationStartedPrecedenceInputEvents()
		{
			guiFramework.Invoke(() => calculationProgress.Decrease());
		}

		private void RaiseCalculationProgressChangedEvents(float calculationProgressValue)
		{
			guiFramework.Invoke(() => calculationProgress.SetLevel(calculationProgressValue));
		}

		private void RaiseCalculationProgressOfInputChangedEvents(float calculationProgressValue)
		{
			guiFramework.Invoke(() => calculationProgress.SetPan(calculationProgressValue));
		}

		/// <summary>
		/// Works on a copy of the inputs, so Run and Cancel can change the live dictionary while a
		/// pass is running.
		/// </summary>
		protected override void UpdateSink(IList<Agents.IWorkItem> data)
		{
			var inputs = CopyDirectSoundCalculationInputs();
			try
			{
				// A pass is skipped when there are no inputs, when the input spectra use different
				// frequency grids, or when the settings are invalid. The empty check must come
				// first, because ShouldHandleDataChange reads the first input.
				if (!inputs.Any() || ShouldHandleDataChange(inputs) || !simulationSettingsDataObject.IsValid)
					return;
				RaiseCalculationStartedEvent();
				levelSpectraDataObject.CanStart();
				// Fixes onAxisFrequencyIndex for the whole pass before any point is blended.
				SplitCalculationFrequencies();
				var calculatedPoints = new List<Sample>();
				var precedenceInputs = GetPrecedenceOfInpuContents();
				var targetPoints = mappingPointsDataObject.Lines;
				overallProgress = 0f;
				// calculatedPoints grows across groups, so each SetItems publishes a copy of every
				// point finished so far, lowest precedence first.
				foreach (var precedenceInput in precedenceInputs)
				{
					RaiseCalculationStartedPrecedenceInputEvents();
					if (CalculateInputContributions(targetPoints, precedenceInput, inputs, calculatedPoints))
					{
						// On cancellation the output is reset and nothing from this pass is kept.
						OnAbortCalculation();
						return;
					}
					levelSpectraDataObject.SetItems(calculatedPoints.ToList());
					levelSpectraDataObject.Pause();
				}
				DestroyCalculationContext();
				RaiseCalculationEndedEvent();
			}
			catch (Exception ex)
			{
				// On any failure the error is logged, the output reset and the per-point
				// dictionaries cleared before the ended event is raised.
				System.Diagnostics.Trace.TraceError(ex.ToString());
				OnAbortCalculation();
				DestroyCalculationContext();
				RaiseCalculationEndedEvent();
			}
		}

		private void OnAbortCalculation()
		{
			levelSpectraDataObject.Reset();
		}

		private bool CalculateInputContributions(IList<Sample> allTargetPoints, ViewFlags2 precedenceInput,
			Dictionary<IExportableNode, SoundSourceData> inputs, List<Sample> calculationContexts)
		{
			inputProgress = 0f;
			// Picks the points whose Resolution reduces through FindLowest to this group's flag.
			// The groups come from the same reduction, so each point falls in exactly one group.
			var relevantTargetPoints = allTargetPoints.Where(targetPoint => SpectrumExtensions.FindLowest(targetPoint.Resolution) == precedenceInput).ToList();
			var numberOfRelevantTargetPoints = relevantTargetPoints.Count;
			// A batch holds a quarter of the group's points, at least 1 and at most 100. For
			// example, 10 points give batches of 2, 3 points batches of 1 and 1000 points batches
			// of 100.
			var percentageTargetPointsToProcess = Math.Min(Math.Max(1, numberOfRelevantTargetPoints / 4), TimedOutCalculationFinalizeTimeout);
			for (var targetIndex = 0; targetIndex < numberOfRelevantTargetPoints; targetIndex += percentageTargetPointsToProcess)
			{
				var targetPointsTreads = GetTargetPointsRange(relevantTargetPoints, targetIndex, percentageTargetPointsToProcess);
				if (CalculateInputDirectSoundContributio(targetPointsTreads, inputs, numberOfRelevantTargetPoints, allTargetPoints.Count, calculationContexts))
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Runs one batch. The dictionaries are rebuilt for these points, each input is solved and
		/// summed, then the sums become coefficients and the points join calculationContexts.
		/// Returns true when cancellation stops the batch.
		/// </summary>
		private bool CalculateInputDirectSoundContributio(IList<Sample> targetPoints,
			Dictionary<IExportableNode, SoundSourceData> inputs, int numberOfRelevantTargetPoints, int allTargetPointsCount, List<Sample> calculationContexts)
		{
			var numberOfTargetPoints = (float)targetPoints.Count;
			// Both shares are split evenly across the inputs. Take a batch of 25 points in a group
			// of 100, out of 400 points in all, with 2 inputs: each input adds 0.125 to
			// inputProgress and 0.03125 to overallProgress.
			var progressPerCalculationInput = numberOfTargetPoints / allTargetPointsCount;
			var progressPerInput = numberOfTargetPoints / numberOfRelevantTargetPoints;
			InitializeCalculationContext(inputs, targetPoints);
			foreach (var input in inputs.Keys)
			{
				// Cancellation is checked before each input. The ended event is raised here
				// because on this path the caller only resets the output.
				if (canceled)
				{
					RaiseCalculationEndedEvent();
					return true;
				}
				if (TriggerDirectSoundInputCalculation(input, inputs[input], targetPoints))
				{
					RaiseCalculationEndedEvent();
					return true;
				}
				inputProgress += progressPerInput / inputs.Keys.Count;
				RaiseCalculationProgressOfInputChangedEvents(inputProgress);
				overallProgress += progressPerCalculationInput / inputs.Keys.Count;
				RaiseCalculationProgressChangedEvents(overallProgress);
			}
			// Coefficients are computed only after every input has added to the sums.
			SplitResultFrequencies(targetPoints);
			calculationContexts.AddRange(targetPoints);
			return false;
		}

		/// <summary>
		/// Takes up to the batch size of points starting at indexTarget and shortens the last
		/// batch: 10 points in batches of 4 give 4, 4 and 2.
		/// </summary>
		private static IList<Sample> GetTargetPointsRange(List<Sample> relevantTargetPoints, int indexTarget, int percentageTargetPointsToProcess)
		{
			var lastTargetPointIndex = Math.Min(percentageTargetPointsToProcess, relevantTargetPoints.Count - indexTarget);
			return relevantTargetPoints.GetRange(indexTarget, lastTargetPointIndex);
		}

		/// <summary>
		/// Clears the previous batch, then gives each point a zeroed power-sum array sized to the
		/// result frequencies and an empty spectrum on the grid of the first input's first
		/// spectrum. At least one input with at least one spectrum must exist.
		/// </summary>
		private void InitializeCalculationContext(Dictionary<IExportableNode, SoundSourceData> inputs, IList<Sample> targetPoints)
		{
			DestroyCalculationContext();
			foreach (var targetPoint in targetPoints)
			{
				simulationPointSpectra[targetPoint] = new TransferFunction(inputs.Values.First().Spectra.Values.First().Context);
				simulationPointSplSums[targetPoint] = new double[resultFrequenciesDataObject.Source.Count];
			}
		}

		private void DestroyCalculationContext()
		{
			simulationPointSplSums.Clear();
			simulationPointSpectra.Clear();
		}

		private Dictionary<IExportableNode, SoundSourceData> CopyDirectSoundCalculationInputs()
		{
			lock (directSoundCalculationInputsSync)
			{
				// Copy of the dictionary taken under the lock.
				return new Dictionary<IExportableNode, SoundSourceData>(directSoundCalculationInputs);
			}
		}

		/// <summary>
		/// Each input spectrum is first rebuilt as a new TransferFunction. The solver then receives
		/// the node's Result, the batch points, the first spectrum's grid, a snapshot of the input
		/// delays, the air data and the result frequencies.
		/// </summary>
		private bool TriggerDirectSoundInputCalculation(IExportableNode input, SoundSourceData algorithmInput, IList<Sample> targetPoints)
		{
			var soundSourceData = algorithmInput;
			var inputSpectra = soundSourceData.Spectra.Values
				.Select(spectrum => new TransferFunction(spectrum.Context, Enumerable.Range(0, spectrum.Length).Select(k => spectrum[k])))
				.ToList<TransferFunction>();
			var inputFrequencies = inputSpectra.First().Context;
			var result = directSoundCalculator.Solve(input.Result, targetPoints, inputFrequencies, inputSpectra,
				soundSourceData.SoundSourceInputDelays.Snapshot(), airPropertiesDataObject.Data, resultFrequenciesDataObject.Source);
			SumUpSoundPressureLevels(input, targetPoints, result);
			return false;
		}

		private void SumUpSoundPressureLevels(IExportableNode directSoundCalculationInput, IList<Sample> targetPoints, SpectrumResult data)
		{
			// The solver's result arrays are read by position, in the same order as targetPoints.
			for (var i = 0; i < targetPoints.Count; i++)
			{
				var targetPoint = targetPoints[i];
				var spectrumData = data.TransferFunctions[i];

				if (soundPressureSummationSettingsDataObject.IsActive)
				{
					SetObserverReferenceFrequency(spectrumData, targetPoint);
				}
				// Stores this input's delay under the source item carried in its Result.Tag, which
				// must be an ISoundSourceItem.
				targetPoint.ChannelValues[(ISoundSourceItem)directSoundCalculationInput.Result.Tag] = data.Delays[i];
				targetPoint.IsDirectSoundLevelDefined = true;
				AddValuesToSPLResult(targetPoint, directSoundCalculationInput.Result, data.FilteredTransferFunctions[i]);
			}
		}

		/// <summary>
		/// Without active summation, a point's coefficients are just the dB of its power sum. With
		/// it, the complex sum is resampled to the result grid if needed, converted to a level per
		/// frequency, and blended with the power-sum levels around the on-axis index.
		/// </summary>
		private void SplitResultFrequencies(IList<Sample> targetPoints)
		{
			foreach (var targetPoint in targetPoints)
			{
				var levels = GetSoundPressureLevels(targetPoint);
				if (soundPressureSummationSettingsDataObject.IsActive)
				{
					var spectrum = new FilteredSpectrum(simulationPointSpectra[targetPoint]);
					spectrum = ResampleToResultFrequencies(spectrum);
					var referenceLevels = new double[spectrum.Frequencies.Count];
					for (var i = 0; i < spectrum.Frequencies.Count; i++)
					{
						referenceLevels[i] = SpectrumExtensions.GetMaxAttenuation(spectrum[i], referenceAmplitude, -200);
					}
					levels = BlendAroundOnAxisFrequency(referenceLevels, levels);
				}
				targetPoint.Coefficients = levels;
			}
		}

		private double[] GetSoundPressureLevels(Sample targetPoint)
		{
			// Converts the sums in place and returns the same array, so it runs once per point per
			// batch, after every input has been summed.
			double[] sums = simulationPointSplSums[targetPoint];
			for (var i = 0; i < sums.Length; i++)
			{
				double power = sums[i];
				sums[i] = DecibelConverter.PowerToDb(power);
			}
			return sums;
		}

		/// <summary>
		/// Uses referenceLevels below the on-axis index and summedLevels above it, weighting the
		/// three entries around it 0.75/0.25, 0.5/0.5 and 0.25/0.75. With index 3 and six entries:
		/// 0 and 1 come from the reference, 2 is 0.75 reference, 3 is half each, 4 is 0.25
		/// reference and 5 is summed. With index 0 the lower step is skipped.
		/// </summary>
		private double[] BlendAroundOnAxisFrequency(double[] referenceLevels, double[] summedLevels)
		{
			double[] result = new double[referenceLevels.Length];
			for (var i = 0; i < onAxisFrequencyIndex - 1; i++)
			{
				result[i] = referenceLevels[i];
			}
			var lowerIndex = onAxisFrequencyIndex - 1;
			var upperIndex = onAxisFrequencyIndex + 1;
			if (lowerIndex >= 0)
				result[lowerIndex] = referenceLevels[lowerIndex] * 0.75 + summedLevels[lowerIndex] * 0.25;
			result[onAxisFrequencyIndex] = referenceLevels[onAxisFrequencyIndex] * 0.5 + summedLevels[onAxisFrequencyIndex] * 0.5;
			if (upperIndex < result.Length)
				result[upperIndex] = referenceLevels[upperIndex] * 0.25 + summedLevels[upperIndex] * 0.75;
			for (var i = onAxisFrequencyIndex + 2; i < result.Length; i++)
			{
				result[i] = summedLevels[i];
			}
			return result;
		}

		private List<ViewFlags2> GetPrecedenceOfInpuContents()
		{
			// Reduces each distinct Resolution to its lowest flag, removes duplicates and sorts
			// the result in ascending enum value.
			var totalContributions = new List<ViewFlags2>(mappingPointsDataObject.Lines.Select(targetPoint => targetPoint.Resolution).Distinct().ToList().Select(input => SpectrumExtensions.FindLowest(input)).Distinct());
			totalContributions.Sort((first, second) => first - second);
			return totalContributions;
		}

		private void SplitCalculationFrequencies()
		{
			onAxisFrequencyIndex = 0;
			if (soundPressureSummationSettingsDataObject.IsActive)
				CalCulateOnAxisFrequencyIndex();
		}

		/// <summary>
		/// Picks the result frequency nearest Threshold; a tie keeps the earlier index because the
		/// comparison is strict. Frequencies 100, 200 and 400 with a threshold of 250 give index 1.
		/// </summary>
		private void CalCulateOnAxisFrequencyIndex()
		{
			var frequencyPoints = resultFrequenciesDataObject.Source;
			var smallestDistance = double.MaxValue;
			for (var i = 0; i < frequencyPoints.Count; i++)
				if (Math.Abs(frequencyPoints[i] - soundPressureSummationSettingsDataObject.Threshold) < smallestDistance)
				{
					smallestDistance = Math.Abs(frequencyPoints[i] - soundPressureSummationSettingsDataObject.Threshold);
					onAxisFrequencyIndex = i;
				}
		}

		private void SetObserverReferenceFrequency(TransferFunction referenceFrequencies, Sample targetPoint)
		{
			TransferFunction observerReferenceFrequency = new TransferFunction(referenceFrequencies);
			// Adds the solver's transfer function for this point to the point's running complex
			// sum.
			simulationPointSpectra[targetPoint].Add(observerReferenceFrequency);
		}

		/// <summary>
		/// Converts each filtered value to linear power, floored at -200, and adds it to the
		/// point's sum at the same index. The per-source dB list is stored in ComparisonData under
		/// the source. The filtered spectrum must not have more frequencies than the result grid.
		/// </summary>
		private void AddValuesToSPLResult(Sample targetPoint, ISourceGroup source, FilteredSpectrum result)
		{
			double[] sPLResult = simulationPointSplSums[targetPoint];
			List<double> finalResult = new List<double>();
			for (var i = 0; i < result.Frequencies.Count; i++)
			{
				double direction = SpectrumExtensions.DbToLinear(result[i], referenceAmplitude, -200);
				finalResult.Add(DecibelConverter.PowerToDb(direction));
				sPLResult[i] += direction;
			}
			targetPoint.ComparisonData.Store(source, finalResult);
		}

		/// <summary>
		/// Resamples only when the spectrum's grid differs from the result frequencies.
		/// </summary>
		private FilteredSpectrum ResampleToResultFrequencies(FilteredSpectrum spectrum)
		{
			if (!spectrum.Context.Matches(resultFrequenciesDataObject.Source))
			{
				spectrum = resampleHelper.Multiply(spectrum, resultFrequenciesDataObject.Source);
			}
			return spectrum;
		}

		/// <summary>
		/// True when any input spectrum uses a frequency grid other than that of the first input's
		/// first spectrum; UpdateSink then skips the pass.
		/// </summary>
		private static bool ShouldHandleDataChange(Dictionary<IExportableNode, SoundSourceData> inputs)
		{
			var referenceFrequencies = inputs.Values.First().Spectra.Values.First().Context;
			return inputs.Values
				.SelectMany(input => input.Spectra.Values)
				.Select(spectrum => spectrum.Context)
				.Any(frequencies => !frequencies.Matches(referenceFrequencies));
		}
	}
}
