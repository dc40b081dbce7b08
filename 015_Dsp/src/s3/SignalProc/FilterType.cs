/*
 * Enums for filter type, shape, alignment and kind, each value tagged with kodv and kodw display
 * strings, sit beside an IIR filter class that keeps its sections in a BiquadCascade. The filter
 * clones, evaluates, tests and persists through base qpal overloads plus matching calls on the
 * cascade. A saved record holds the kind, a version, the base state and then the cascade state,
 * and TryLoad reads them back in that same order.
 */
namespace S3.SignalProc
{
	using System;
	using S3.Types;


	/// <summary>
	/// Type of filter
	/// </summary>
	[kodw("Type")]
	public enum FilterType
	{
	/// <summary>Low-Pass</summary>
	[kodv("Low-Pass")]
	[kodw("Low-Pass")]
	LowPass,

	/// <summary>High-Pass</summary>
	[kodv("High-Pass")]
	[kodw("High-Pass")]
	HighPass,

	/// <summary>All-Pass</summary>
	[kodv("All-Pass")]
	[kodw("All-Pass")]
	AllPass,

	/// <summary>Peak</summary>
	[kodv("Peak")]
	[kodw("Peak")]
	Peak,

	/// <summary>Peak Sym</summary>
	[kodv("Peak Sym")]
	[kodw("Peak Sym")]
	PeakSym,

	/// <summary>Low-Shelf</summary>
	[kodv("Low-Shelf")]
	[kodw("Low-Shelf")]
	LowShelf,

	/// <summary>High-Shelf</summary>
	[kodv("High-Shelf")]
	[kodw("High-Shelf")]
	HighShelf
	};

	/// <summary>
	/// Shape of filter
	/// </summary>
	[kodw("Shape")]
	public enum FilterShape
	{
	/// <summary>Butterworth</summary>
	[kodv("Butterworth")]
	[kodw("Butterworth")]
	Butterworth,

	/// <summary>Chebyshev I</summary>
	[kodv("Chebyshev I")]
	[kodw("Chebyshev I")]
	ChebyshevI,

	/// <summary>Chebyshev II</summary>
	[kodv("Chebyshev II")]
	[kodw("Chebyshev II")]
	ChebyshevII,

	/// <summary>Bessel</summary>
	[kodv("Bessel")]
	[kodw("Bessel")]
	Bessel,

	/// <summary>Linkwitz-Riley</summary>
	[kodv("Linkwitz-Riley")]
	[kodw("Linkwitz-Riley")]
	LinkwitzRiley,

	/// <summary>Sallen-Key</summary>
	[kodv("Sallen-Key")]
	[kodw("Sallen-Key")]
	SallenKey
	};

	/// <summary>
	/// Alignment
	/// </summary>
	[kodw("Alignment")]
	public enum FilterAlign
	{
	/// <summary>None</summary>
	[kodv("None")]
	[kodw("None")]
	None,

	/// <summary>-3dB</summary>
	[kodv("-3dB")]
	[kodw("-3dB")]
	Level3dB,

	/// <summary>-6dB</summary>
	[kodv("-6dB")]
	[kodw("-6dB")]
	Level6dB,

	/// <summary>Phase-Matched</summary>
	[kodv("Phase")]
	[kodw("Phase-Matched")]
	PhaseMatched
	};


	/// <summary>
	/// Kind of Filter
	/// </summary>
	[kodw("Kind of Filter")]
	public enum FilterKind
	{
	/// <summary>IIR Filter</summary>
	[kodv("IIR Filter")]
	[kodw("IIR Filter")]
	FilterIIR,

	/// <summary>1/3rd Spectrum</summary>
	[kodv("1/3rd Spectrum")]
	[kodw("1/3rd Spectrum")]
	Spectrum3,

	/// <summary>FIR Filter</summary>
	[kodv("FIR Filter")]
	[kodw("FIR Filter")]
	FilterFIR,

	/// <summary>1/3rd Graphic</summary>
	[kodv("1/3rd Graphic")]
	[kodw("1/3rd Graphic")]
	Graphic3,

	/// <summary>1/1 Graphic</summary>
	[kodv("1/1 Graphic")]
	[kodw("1/1 Graphic")]
	Graphic1
	};
}


	/// <summary> IirFilter (variable length IIR filter) </summary>
public class IirFilter : FilterBase, IFilterState, IFilterProcessor, IFrequencyResponse, IPersistable, IFilterSpec, IFilterNode 
{
	/// <summary>
	/// Holds the filter's sections; set at construction and replaceable through Core.
	/// </summary>
	private BiquadCascade cascade;


	public IirFilter()
	{
		cascade = new BiquadCascade ();
	}


	/// <summary>
	/// Runs the base qpal on the new filter, then gives it the cascade's iwpm() result as its Core.
	/// </summary>
	new public IirFilter CloneFilter()
	{
		IirFilter a = new IirFilter ();
		qpal(a);
		a.Core = cascade.iwpm ();

		return a;
	}


	public BiquadCascade Core
	{
		get { return cascade; }
		set { cascade = value; }
	}


	public override S3.SignalProc.FilterKind Kind
	{
		get { return S3.SignalProc.FilterKind.FilterIIR; }
	}


	/// <summary>
	/// When fqeh is false, evaluates the cascade at each of block.wvjv frequencies taken from
	/// block.sqbo. It passes the per-point vxfx values as gains and vxfw values as phases to nkfr.
	/// When fqeh is true, the base response is returned unchanged.
	/// </summary>
	public override FilterResponse CreateResponse (SignalBlock block) 
	{
		FilterResponse response = qpal(block);
		if (!fqeh) 
		{
			double[] frequencies = new double[block.wvjv];
			int i;
			for (i=0; i<frequencies.Length; i++) 
			{
				frequencies[i] = block.sqbo(i) ;
			}
			SectionCoefficients[] sections;
			cascade.iwpm (frequencies, out sections);
			double[] gains = new double [frequencies.Length];
			double[] phases = new double [frequencies.Length];
			for (int j = 0; j < frequencies.Length; j++) 
			{
				gains[j] = sections[j].vxfx;
				phases[j] = sections[j].vxfw;
			}
			response.nkfr (block.ahie(), gains, phases, 0);
		}
		return response;
	}


	/// <summary>
	/// The base result decides whenever it is True or False; only any other value falls through to
	/// the cascade's bd().
	/// </summary>
	public override bool IsUnity (bool strict) 
	{
		switch (qpal(strict)) 
		{
			case IsUnityFilterBaseReturn.True:
				return true;
			case IsUnityFilterBaseReturn.False:
				return false;
		}

		return cascade.bd();
	}


	/// <summary>
	/// Returns 0 on success and -1 on a non-positive length, a kind other than FilterIIR, or a
	/// failed base or cascade load.
	/// </summary>
	public override int TryLoad( StateReader reader ) 
	{
		long start = reader.ymdr() ;
		int length = reader.ymdy() ;
		if( length <= 0 ) 
		{
			return -1;
		}

		// Test filter kind - must be FilterIIR
		short kind = reader.ymdw();
		if (kind < (short)S3.SignalProc.FilterKind.FilterIIR || kind > (short)S3.SignalProc.FilterKind.FilterIIR)
		{
			return -1;
		}
		short version = reader.ymdw();
		// A negative version skips both loads, yet the record still counts as read.
		if (version >= 0) 
		{
			if (qpal(reader) != 0) 
			{
				return -1;
			}
			if (cascade.xxvs(reader) != 0) 
			{
				reader.ymds(start + length);
				return -1;
			}
		}
		// Seeks to the record's end whatever the loads consumed. For example, start 100 and length
		// 40 leave the reader at 140.
		reader.ymds(start + length);
		return 0;
	}


	public override void Save (StateWriter writer) 
	{
		// qgfv opens the scope and qgfw closes it after the cascade is written, so every field
		// lands inside it.
		StateScope scope = new StateScope(writer);
		scope.qgfv();

		// Write kind of filter to file
		short kind = (short)S3.SignalProc.FilterKind.FilterIIR;
		writer.vssg (kind);
		
		short version = 0;
		writer.vssg (version);

		// Writes base state before the cascade, the order TryLoad expects.
		qpal(writer);
		cascade.yrhd(writer);
		scope.qgfw();
	}


	public override object Clone ()
	{
		return CloneFilter();
	}
}
