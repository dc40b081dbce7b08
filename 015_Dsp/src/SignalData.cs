using System;

namespace s3
{
    #region class: SignalData
    /// <summary>
    /// Frequency response (complex tranfer function)
    /// </summary>
    public class SignalData : IChannelSource, IBinarySerializable, IReadable, IWritable, IObjectProvider
    {
        #region members
        /// <summary>
        /// A default instance is a time-domain signal holding one real sample of 1.0 with zero
        /// imaginary part, at 48000 Hz.
        /// </summary>
        private bool isFrequency;
        private bool isCenter = true;
        private bool isLog;
        private double[] realData = { 1.0 };
        private double[] imagData = new double[1];
        private double sampleRate = 48000.0;
        #endregion

        #region constructors
        /// <summary>
        /// Default Constructor
        /// </summary>
        public SignalData()
        {
        }

        /// <summary>
        /// Construct a new frequency response using the supplied data.
        /// </summary>
        /// <param name="Style"></param>
        /// <param name="IsCenter"></param>
        /// <param name="Re"></param>
        /// <param name="Im"></param>
        /// <param name="IsLog"></param>
        /// <param name="SampRate"></param>
        public SignalData(SignalData.SignalDomain Style, bool IsCenter, double[] Re, double[] Im, bool IsLog, double SampRate)
        {
            // Assign keeps the supplied arrays by reference, so later changes by the caller show
            // up in this instance.
            Assign(Style, IsCenter, Re, Im, IsLog, SampRate);
        }

        #endregion

        #region interface methods
        /// <summary>
        /// Clone this response
        /// </summary>
        /// <returns></returns>
        public SignalData Clone()
        {
            SignalData responseImpl = new SignalData();
            // Assign does not copy, so the clone shares realData and imagData with this instance.
            // Writing into one instance's arrays changes the other.
            responseImpl.Assign(Domain, IsCenterFreq, realData, imagData, isLog, sampleRate);
            return responseImpl;
        }

        /// <summary>
        /// Frequency response or time response?
        /// </summary>
        public ChannelSelect Channel
        { get { if (isFrequency) return ChannelSelect.ChannelA; else return ChannelSelect.ChannelB; } }
        /// <summary>
        /// Set this response using the supplied data.
        /// </summary>
        /// <param name="Style">Signal domain</param>
        /// <param name="IsCenter"></param>
        /// <param name="Data1"></param>
        /// <param name="Data2"></param>
        /// <param name="LogX"></param>
        /// <param name="PerSec"></param>
        public void Assign(SignalData.SignalDomain Style, bool IsCenter, double[] Data1, double[] Data2, bool LogX, double PerSec)
        {
            isFrequency = Style == SignalData.SignalDomain.Frequency;
            isCenter = IsCenter;
            isLog = LogX;
            // Null arrays are accepted. Write stores a null array as count 0, and Read turns count
            // 0 back into null.
            realData = Data1;
            imagData = Data2;
            sampleRate = PerSec;
        }
        /// <summary>
        /// Get the Re & Im arrays and the space flag
        /// </summary>
        /// <param name="Re"></param>
        /// <param name="Im"></param>
        /// <param name="LogX"></param>
        public void Extract(out double[] Re, out double[] Im, out bool LogX)
        {
            // These are the internal arrays, not copies; writing into them changes this instance.
            Re = realData;
            Im = imagData;
            LogX = isLog;
        }

        /// <summary>
        /// The signal's domain.
        /// </summary>
        public SignalData.SignalDomain Domain
        { get { if (isFrequency) return SignalData.SignalDomain.Frequency; else return SignalData.SignalDomain.Time; } }
        /// <summary>
        /// The response is in center frequencies, or else in ascending values.
        /// </summary>
        public bool IsCenterFreq
        { get { return isCenter; } }
        /// <summary>
        /// Is the response currently linear spaced, or else logarithmic?
        /// </summary>
        public bool IsCentered
        { get { return isLog; } set { isLog = value; } }
        /// <summary>
        /// the sampling rate of the signal from which this response was derived.
        /// </summary>
        public double SampleRateHz
        { get { return sampleRate; } set { sampleRate = value; } }


        /// <summary>
        /// Takes a time-response and perform a Fourier transform. 
        /// Will fail if the current instance is a frequency response.
        /// </summary>
        /// <param name="PlaybackInfo"></param>
        /// <param name="FTresp"></param>
        /// <param name="errmsg"></param>
        /// <returns></returns>
        public int ForwardTransform(ISpectrumAnalyzer PlaybackInfo, out SignalData FTresp, ref string errmsg)
        {
            // FTresp is null on every failure path, so callers can test it as well as the return
            // code.
            FTresp = null;

            if (!isFrequency)
            {
                errmsg = "Trying to Fourier-transform a frequency response!";
                return -1;
            }

            bool LogX;
            double[] Re, Im;
            Extract(out Re, out Im, out LogX);

            double[] pfReData, pfImData;
            try
            {
                // Any exception from Decompose is caught and reported only as -1 plus errmsg. The
                // exception itself is not kept.
                PlaybackInfo.Decompose(Re, out pfReData, out pfImData);
            }
            catch
            {
                errmsg = "Could not run Fourier transform! (Intel NSP DLLs missing?)";
                return -1;
            }

            // The result is never marked as center frequencies. It inherits the log flag and the
            // sample rate of this instance.
            FTresp = new SignalData(SignalData.SignalDomain.Time, false, pfReData, pfImData, LogX, SampleRateHz);

            return 0;
        }

        /// <summary>
        /// Takes a frequency response and perform an inverse Fourier transform. 
        /// Will fail if the current instance is a time response.
        /// </summary>
        /// <param name="PlaybackInfo"></param>
        /// <param name="FTresp"></param>
        /// <param name="errmsg"></param>
        /// <returns></returns>
        public int InverseTransform(ISpectrumAnalyzer PlaybackInfo, out SignalData FTresp, ref string errmsg)
        {
            FTresp = null;
            double[] pData = null;
            double[] pDataIm = null;

            bool LogX;
            if (isFrequency != false)
            {
                errmsg = "Trying to inverse Fourier-transform a time response!";
                return -1;
            }
            double[] Re, Im;
            Extract(out Re, out Im, out LogX);

            try
            {
                // Only Re, Im and the log flag are passed in; the sample rate is copied to the
                // result afterwards.
                PlaybackInfo.Apply(Re, Im, LogX, out pData);
            }
            catch
            {
                errmsg = "Could not run inverse Fourier transform! (Intel NSP DLLs missing?)";
                return -1;
            }

            // pDataIm is never assigned, so the result always has a null imaginary array.
            FTresp = new SignalData(SignalData.SignalDomain.Frequency, false, pData, pDataIm, LogX, SampleRateHz);

            return 0;
        }

        /// <summary>
        /// Get the real and imaginary data arrays.
        /// </summary>
        /// <param name="Re"></param>
        /// <param name="Im"></param>
        public void Extract(out double[] Re, out double[] Im)
        {
            Re = null;
            Im = null;
            bool LogX;
            Extract(out Re, out Im, out LogX);
        }

        /// <summary>
        /// Magnitude and phase response
        /// </summary>
        /// <param name="Magn"></param>
        /// <param name="Phase"></param>
        public void ToPolar(out double[] Magn, out double[] Phase)
        {
            Magn = null;
            Phase = null;

            double[] Re, Im;
            Extract(out Re, out Im);

            // N comes from Re alone, so Im must be non-null and at least as long as Re, or the
            // loop throws.
            int N = Re.Length;

            Complex aComplex = new Complex(0, 0);
            Magn = new double[N];
            Phase = new double[N];
            for (int iBin = 0; iBin < N; iBin++)
            {
                aComplex.Set(Re[iBin],Im[iBin]);
                Magn[iBin] = aComplex.Magnitude;
                Phase[iBin] = aComplex.Phase;
            }
        }

        /// <summary>
        /// Write data members
        /// </summary>
        /// <param name="fp"></param>
        public void Write(IBinaryWriter fp)
        {
            // Block layout: Int32 length, Int16 version, Int16 reserved, Int32 flags, Int32 count
            // plus that many doubles (real), Int32 count plus doubles (imaginary), double sample
            // rate. Read measures the length from the block start.
            BlockLengthPatcher scope = new BlockLengthPatcher(fp);

            scope.BeginBlock();

            // write class version
            short version = 0;
            fp.WriteInt16(version);

            // write reserved Int16
            short reserved16 = 0;
            fp.WriteInt16(reserved16);

            // write status Int32
            int statusFlags = 0;
            // Flag bits: bit 0 frequency domain, bit 1 center frequencies, bit 2 log spacing. For
            // example, a log-spaced frequency response with center frequencies is 1+2+4 = 7.
            if (isFrequency)
                statusFlags |= (1 << 0);        // 1
            if (isCenter)
                statusFlags |= (1 << 1);        // 2
            if (isLog)
                statusFlags |= (1 << 2);        // 4
            fp.WriteInt32(statusFlags);

            // write double array
            if (realData != null)
            {
                // A null array and an empty array are both written as count 0, and Read returns
                // both as null.
                fp.WriteInt32(realData.Length);
                for (int a = 0; a < realData.Length; ++a)
                    fp.WriteDouble(realData[a]);
            }
            else
                fp.WriteInt32(0);

            // write double array
            if (imagData != null)
            {
                fp.WriteInt32(imagData.Length);
                for (int a = 0; a < imagData.Length; ++a)
                    fp.WriteDouble(imagData[a]);
            }
            else
                fp.WriteInt32(0);

            // write double
            fp.WriteDouble(sampleRate);

            scope.EndBlock();
        }

        /// <summary>
        /// Read data members
        /// </summary>
        /// <param name="fp"></param>
        /// <returns></returns>
        public int Read(IBinaryReader fp)
        {
            long startpos = fp.GetPosition();
            int boxLen = fp.ReadInt32();
            // On a non-positive length the reader is left just after the length field, because
            // there is no trustworthy block end to seek to.
            if (boxLen <= 0)
                return -1;

            // read class version
            short version = fp.ReadInt16();
            // Only version 0 is accepted; any other version skips the whole block and fails.
            if (version < 0 || version > 0)
            {
                fp.SetPosition(startpos + boxLen);
                return -1;
            }

            // read reserved Int16
            short reserved16 = fp.ReadInt16();
            // A negative reserved value skips every field and still returns 0, leaving all members
            // unchanged.
            if (reserved16 >= 0)
            {
                // read status Int32
                int statusFlags = fp.ReadInt32();
                isFrequency = ((statusFlags & (1 << 0)) != 0);
                isCenter = ((statusFlags & (1 << 1)) != 0);
                isLog = ((statusFlags & (1 << 2)) != 0);

                // read double array
                int cb = fp.ReadInt32();
                // The count is limited by the bytes left in the block, so a corrupt count cannot
                // allocate a huge array. For example, 40 bytes left allow at most 5 doubles.
                if (cb > MaxElements(fp, startpos + boxLen, sizeof(double)))
                {
                    fp.SetPosition(startpos + boxLen);
                    return -1;
                }
                if (cb <= 0)
                    realData = null;
                else
                {
                    realData = new double[cb];
                    for (int a = 0; a < cb; ++a)
                        realData[a] = fp.ReadDouble();
                }

                // read double array
                int sz = fp.ReadInt32();
                if (sz > MaxElements(fp, startpos + boxLen, sizeof(double)))
                {
                    fp.SetPosition(startpos + boxLen);
                    return -1;
                }
                if (sz <= 0)
                    imagData = null;
                else
                {
                    imagData = new double[sz];
                    for (int a = 0; a < sz; ++a)
                        imagData[a] = fp.ReadDouble();
                }

                // read double
                sampleRate = fp.ReadDouble();
            }
            // The reader always seeks to the block end, so trailing bytes it does not know are
            // skipped.
            fp.SetPosition(startpos + boxLen);
            return 0;
        }

        private static long MaxElements(IBinaryReader fp, long blockEnd, int elementSize)
        {
            long remaining = blockEnd - fp.GetPosition();
            // A position already past the block end gives 0, so any positive count then fails.
            return remaining > 0 ? remaining / elementSize : 0;
        }
        #endregion

        #region interface methods: IObjectProvider
        /// <summary>
        /// Get a copy of this object
        /// </summary>
        /// <returns></returns>
        object IObjectProvider.GetObject()
        {
            // The returned copy still shares the data arrays (see Clone).
            return Clone();
        }
        #endregion


        /// <summary>
        /// Signal domain
        /// </summary>
        public enum SignalDomain
        {
            /// <summary>
            /// These values are not stored in the file; Write keeps the domain as bit 0 of the
            /// flags.
            /// </summary>
            Frequency = 0,
            Time = 1,
        }

    } // end-of-class SignalData
    #endregion
}
