using System;
using System.Collections.Generic;

namespace Licensing
{
    /// <summary>
    /// Contains information about the point to render in the side view representation.
    /// </summary>
    internal class Sample
    {
        private bool limitedValues;

        private ViewFlags2 resolution;

        private Dictionary<ISoundSourceItem, double> channelValues;

        private Paths.Point3D position;

        private object tag;

        private double level;

        private double[] coefficients;
        
        private IDataMapper comparisonData;


        /// <summary>
        /// Initializes a point
        /// </summary>
        /// <param name="position">Position in meter coordiates</param>
        /// <param name="resolution">Resolution (same in x, y and z room direction)</param>
        /// <param name="tag">A tag, usually a source data object, a layer object for layers and null for background</param>
        /// <exception cref="ArgumentNullException">If the position is null</exception>
        public Sample(Paths.Point3D position, ViewFlags2 resolution, object tag = null)
        {
            if (position == null)
            {
                throw new ArgumentNullException("position");
            }

            this.Position = position;
            this.Resolution = resolution;
            this.Tag = tag;
            // Position and Resolution are fixed after construction; Level can only be set inside
            // the assembly.
            this.LimitedValues = false;
            this.ChannelValues = new Dictionary<ISoundSourceItem, double>();
            this.ComparisonData = new NullValueStore();
        }

        /// <summary>
        /// Whether values were limited to fit the valid range.
        /// </summary>
        public bool LimitedValues
        {
            get
            {
                return this.limitedValues;
            }

            set
            {
                this.limitedValues = value;
            }
        }

        /// <summary>
        /// The resolution of the point
        /// </summary>
        public ViewFlags2 Resolution
        {
            get
            {
                return this.resolution;
            }

            private set
            {
                this.resolution = value;
            }
        }

        /// <summary>
        /// Coordinate by selected <see cref="ChannelSumType"/>
        /// </summary>
        public Dictionary<ISoundSourceItem, double> ChannelValues
        {
            get
            {
                return this.channelValues;
            }

            private set
            {
                this.channelValues = value;
            }
        }

        /// <summary>
        /// Whether a direct-sound calculation has given the point its levels.
        /// </summary>
        public bool IsDirectSoundLevelDefined { get; set; }

        /// <summary>
        /// The position of the point
        /// </summary>
        public Paths.Point3D Position
        {
            get
            {
                return this.position;
            }

            private set
            {
                this.position = value;
            }
        }

        /// <summary>
        /// The tag of the point
        /// </summary>
        /// <remarks>
        /// Use the tag to transport additional information.
        /// Is used to link the ip to additional information like coverage area, visibility, etc
        /// </remarks>
        public object Tag
        {
            get
            {
                return this.tag;
            }

            set
            {
                this.tag = value;
            }
        }

        /// <summary>
        /// Whether the point was taken on something (its Tag: a line, an area, a receiver), not on the background.
        /// </summary>
        public bool IsSelected
        {
            get
            {
                return this.tag != null;
            }
        }

        /// <summary>
        /// Level before dynamic range transform
        /// </summary>
        public double Level
        {
            get
            {
                return this.level;
            }

            internal set
            {
                this.level = value;
            }
        }

        /// <summary>
        /// Needed for Calculation of the Differnce of Two Heat maps (<see cref="HeatmapModel.CompDynRange"/>)
        /// </summary>
        public double[] Coefficients
        {
            get
            {
                return this.coefficients;
            }

            set
            {
                this.coefficients = value;
            }
        }

        /// <summary>
        /// Whether the point's band levels (Coefficients) have been calculated.
        /// </summary>
        public bool IsValid
        {
            get
            {
                return this.coefficients != null;
            }
        }

        /// <summary>
        /// Values for Visualisation of <see cref="HeatmapModel.CompDynRange"/>
        /// </summary>
        public IDataMapper ComparisonData
        {
            get
            {
                return this.comparisonData;
            }

            set
            {
                this.comparisonData = value;
            }
        }

        /// <summary>
        /// A string representation of the point
        /// </summary>
        /// <returns>A string with {position}, Tag={tag} and Resolution={resolution}</returns>
        public override string ToString()
        {
            return string.Format("{0}, Tag={1}, Resolution={2}", this.Position, this.Tag == null ? "null" : this.Tag.ToString(), this.Resolution);
        }
    }

    /// <summary>
    /// Holds time and frequency grids and a spectrum built from the context's samples at time zero.
    /// </summary>
    internal class SpectrumSample : IMetrics
    {
        private s3.AirMedium baseline;

        // The discrete time resolution
        private s3.SampledScale minimum;

        // The discrete frequency resolution
        private s4si.SignalContext minimumPoint;

        // The discrete impulse response length
        private s3.SampledScale maximum;

        // The discrete impulse response length
        private s4si.SignalContext maximumPoint;

        // The complex transfer function for the IR
        private s4si.TransferFunction step;

        public s3.AirMedium Baseline
        {
            get { return this.baseline; }
            private set { this.baseline = value; }
        }

        // The discrete time resolution
        public s3.SampledScale Minimum
        {
            get { return this.minimum; }
            private set { this.minimum = value; }
        }

        // The discrete frequency resolution
        public s4si.SignalContext MinimumPoint
        {
            get { return this.minimumPoint; }
            private set { this.minimumPoint = value; }
        }

        // The discrete impulse response length
        public s3.SampledScale Maximum
        {
            get { return this.maximum; }
            private set { this.maximum = value; }
        }

        // The discrete impulse response length
        public s4si.SignalContext MaximumPoint
        {
            get { return this.maximumPoint; }
            private set { this.maximumPoint = value; }
        }

        // The complex transfer function for the IR
        public s4si.TransferFunction Step
        {
            get { return this.step; }
            private set { this.step = value; }
        }

        public SpectrumSample(s3.AirMedium baseline, s3.SampledScale timeResolution, s3.SampledScale responseLength, eaba.SpectrumContext context)
        {
            Minimum = timeResolution;
            MinimumPoint = s3.BandSpacing.ToFrequencyArray(timeResolution);
            Maximum = responseLength;
            s4si.SignalContext frequencies = s3.BandSpacing.ToFrequencyArray(responseLength);
            // If the response-length grid covers the time-resolution grid, the smaller grid is
            // reused for both.
            if (frequencies.Covers(MinimumPoint))
            {
                MaximumPoint = MinimumPoint;
            }
            else
            {
                MaximumPoint = frequencies;
            }
            
            // Compose an impulse response.
            Step = new s4si.TransferFunction(MinimumPoint);
            {
                s3.SampledScale axis;
                double[] values;

                // GetDecibel hands the band levels back as amplitudes.
                context.Evaluate(timeResolution).GetDecibel(out axis, out values);

                {
                    // Each sample becomes a real value with zero imaginary part; values must hold
                    // at least Step.Count entries or indexing throws.
                    for (int n = 0; n < Step.Length; n++)
                    {
                        Step[n] = new System.Numerics.Complex(values[n], 0);
                    }
                }
                
            }

            Baseline = baseline;
        }
    }
}
