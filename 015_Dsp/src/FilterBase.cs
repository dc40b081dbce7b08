/*
 * Holds the settings every filter shares (caption, name, bypass and unity flags, and two doubles
 * exposed as Delay and Gain), along with helpers that subclasses build on. CreateOutput turns the
 * two doubles into a starting signal. Classify turns the flags and doubles into a three-way
 * verdict for IsPassing. CopyTo, ReadFields and WriteFields let a subclass clone these fields and
 * serialize them inside its own block.
 */
namespace s3
{
	//########################################
	//########################################

	public abstract class FilterBase : INamedElement, INamed, IBinarySerializable, IReadable, IWritable, IObjectProvider
	{
		//########################################
		//########################################
		#region code

		//########################################
		//#	properties

		string id = "";
		string name = "";
		bool bypassed;
		bool unityFilter;
		/// <summary>
		/// Exposed as Gain and applied by CreateOutput through SetValue. It is serialized before
		/// startFrequency.
		/// </summary>
		double endFrequency;
		/// <summary>
		/// Exposed as Delay and applied by CreateOutput through AddOffset.
		/// </summary>
		double startFrequency;
		#endregion





		//########################################
		//########################################
		#region code

		//########################################
		//#	base methods

		public abstract FilterKind Kind { get; }





		//########################################

		public abstract ShortSignal ComputeOutput(SampledScale scale);





		public abstract bool IsPassing(bool allowBypass);





		//########################################
		//########################################

		public abstract int Read(IBinaryReader reader);





		public abstract void Write(IBinaryWriter writer);





		public abstract object GetObject();

		#endregion





		//########################################
		//########################################
		#region code

		// CopyTo copies base-class members from this
		// to target, not from target to this.

		protected FilterBase()
		{
		}





		protected FilterBase CopyTo(FilterBase target)
		{
			target.Caption = id;
			target.Name = name;

			target.IsBypassed = bypassed;
			target.UnityFilter = unityFilter;

			// Delay and Gain map to startFrequency and endFrequency, so this pairing keeps each
			// value in the same field on the target.
			target.Delay = startFrequency;
			target.Gain = endFrequency;

			return target;
		}





		protected ShortSignal CreateOutput(SampledScale scale)
		{
			ShortSignal result = new ShortSignal(scale.Duplicate());

			// Subclass ComputeOutput methods start from this signal. AddOffset receives
			// startFrequency before SetValue receives endFrequency.
			result.AddOffset(startFrequency);
			result.SetValue(endFrequency);

			return result;
		}




		// shared logic for IsPassing

		protected IsUnityFilterBaseReturn Classify(bool allowBypass)
		{
			// Bypass counts only when the caller allows it. Otherwise a bypassed filter is judged
			// by its settings like any other filter.
			if (allowBypass && bypassed)
			{
				return IsUnityFilterBaseReturn.Accepted;
			}

			// Any nonzero Delay or Gain, or the unity flag, yields Deferred. Only all-zero
			// settings reach Rejected; for example, Delay 0, Gain 0 and unity false gives
			// Rejected.
			if (startFrequency != 0.0 ||
				endFrequency != 0.0 ||
				unityFilter)
			{
				return IsUnityFilterBaseReturn.Deferred;
			}

			return IsUnityFilterBaseReturn.Rejected;
		}
		#endregion





		//########################################
		//########################################
		#region code

		//########################################
		//#	boilerplate save

		public double Delay
		{
			get
			{
				return startFrequency;
			}
			set
			{
				startFrequency = value;
			}
		}



		public double Gain
		{
			get
			{
				return endFrequency;
			}
			set
			{
				endFrequency = value;
			}
		}



		public string Caption
		{
			get
			{
				return id;
			}
			set
			{
				id = value;
			}
		}



		public bool IsBypassed
		{
			get
			{
				return bypassed;
			}
			set
			{
				bypassed = value;
			}
		}



		/// <summary>
		/// This property is private, but CopyTo can still set it on another FilterBase because
		/// access is checked per class.
		/// </summary>
		bool UnityFilter
		{
			get
			{
				return unityFilter;
			}
			set
			{
				unityFilter = value;
			}
		}



		protected int ReadFields(IBinaryReader reader)
		{
			long l = reader.GetPosition();
			int dwSize = reader.ReadInt32();
			if (dwSize <= 0)
				return -1;

			short round = reader.ReadInt16();
			if (round < 0 || round > 0)
				return -1;

			short ver = reader.ReadInt16();
			// A negative version leaves the fields unchanged but still returns 0 after skipping
			// the block.
			if (ver >= 0)
			{
				// This Int32 is read to keep the layout in step with WriteFields, which writes 0
				// here. Its value is not kept.
				int i2 = reader.ReadInt32();
				bypassed = reader.ReadInt32() != 0;
				unityFilter = reader.ReadInt32() != 0;

				endFrequency = reader.ReadDouble();
				startFrequency = reader.ReadDouble();

				id = reader.ReadString();
				name = reader.ReadString();
			}

			reader.SetPosition(l + dwSize);
			return 0;
		}





		protected void WriteFields(IBinaryWriter writer)
		{
			BlockLengthPatcher i = new BlockLengthPatcher(writer);
			i.BeginBlock();

			short round = 0;
			writer.WriteInt16(round);

			short ver = 0;
			writer.WriteInt16(ver);

			int fragment = 0;
			writer.WriteInt32(fragment);

			writer.WriteInt32(bypassed ? 1 : 0);
			writer.WriteInt32(unityFilter ? 1 : 0);

			writer.WriteDouble(endFrequency);
			writer.WriteDouble(startFrequency);

			writer.WriteString(id);
			writer.WriteString(name);

			i.EndBlock();
		}
		#endregion





		//########################################
		//########################################
		#region code

		//########################################
		//#	support

		public string Name
		{
			get
			{
				return name;
			}
			set
			{
				name = value;
			}
		}
		#endregion



		#region class

		protected enum IsUnityFilterBaseReturn { Accepted, Deferred, Rejected }

		#endregion
	} // FilterBase
}
