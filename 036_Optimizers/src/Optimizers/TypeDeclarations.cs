/*
 * Declares the shared enums and the settings struct used by the optimizers and their line search,
 * plus constant strings identifying the build.
 */
using System;
namespace Optimizers
{
    internal static class VersionInfo
    {
        internal const string Version
        = "1.33.0.209";
        internal const string Suffix
        = "";
        internal const string BuildYear
        = "2021";
        internal const string BuildMonth
        = "5";
        internal const string BuildDay
        = "10";
    }
}
namespace Optimizers
{
    public enum PrecisionLevel : int
    {
        Approximate = 0,
        Precise = 1
    }
    /// <summary>
    /// FixedStep stops once bracketing has lowered the value, BrentSearch then refines the bracket,
    /// and StrongWolfe uses gradients instead.
    /// </summary>
    internal enum SearchMethod
    {
        FixedStep,
        BrentSearch,
        StrongWolfe
    };
    internal enum InitialStepRule
     {
        UnitStep
        , PreviousStep
    };
    /// <summary>
    /// Takes effect only through LineSearch.Settings, which skips non-positive fields and ignores
    /// the whole setting unless the maximum step exceeds the minimum.
    /// </summary>
    public struct LineSearchSettings
    {
        public double MinimumStep;
        public double MaximumStep;
        public int MaximumIterations;
    }
    /// <summary>
    /// Result of Optimizer.Step; NotStarted also reports a missing starting point.
    /// </summary>
    public enum StepOutcome : int
    {
        Continue
        , Converged
        , Failed
        , NotConfigured
        , NotStarted
    }
    public  enum AccuracyLevel
    {
        Approximate
        , Precise
    }
    public enum ConjugateUpdateFormula
    {
        FletcherReeves = 0, //fletcherReeves
        PolakRibiere = 1 //polakRibiere
    }
}
