/*
 * Produces a filter output by taking the starting signal from FilterBase.CreateOutput and
 * subtracting a response computed from its SignalData state, unless the filter is bypassed. Clone
 * copies the base fields through CopyTo and clones the state, and GetObject hands out such a
 * clone. Serialization nests blocks: Write emits the round and version fields, then the base-field
 * block, then the state. Read consumes them in that same order.
 */
using System;
using System.Collections.Generic;
using s3;

namespace s3
{
	//################################################################
	//################################################################

	public class CompositeFilter : FilterBase, INamedElement, INamed, IBinarySerializable, IReadable, IWritable, IObjectProvider
	{
		//########################################
		//########################################
		#region code

		//########################################
		//#	properties

		SignalData state;
		#endregion





		//########################################
		//########################################
		#region code

		public CompositeFilter()
		{
			state = new SignalData();
		}





		public CompositeFilter Clone()
		{
			CompositeFilter result = new CompositeFilter();
			base.CopyTo(result);
			result.State = state.Clone();
			return result;
		}





		public SignalData State
		{
			get
			{
				return state;
			}
			set
			{
				state = value;
			}
		}





		public override FilterKind Kind
		{
			get
			{
				return FilterKind.FirFilter;
			}
		}




		public override ShortSignal ComputeOutput(SampledScale scale)
		{
			ShortSignal result = CreateOutput(scale);



			if (!IsBypassed)
			{
				ConfigEntry entry;
				ShortSignal output = null;

				// A nonzero return from ComputeResponse counts as failure. The response is then
				// replaced by a signal built on a duplicate of the scale, so Subtract still
				// receives a non-null argument.
				if (WaveformFactory.ComputeResponse(state, 1, 0, out output, out entry) != 0)
					output = new ShortSignal(scale.Duplicate());

				result.Subtract(output);
			}



			return result;
		}





		public override bool IsPassing(bool allowBypass)
		{
			IsUnityFilterBaseReturn ret = Classify(allowBypass);
			if (ret == IsUnityFilterBaseReturn.Accepted)
				return true;

			return false;
		}





		public override int Read(IBinaryReader reader)
		{
			long l = reader.GetPosition();
			int dwSize = reader.ReadInt32();
			// A non-positive size fails before any seek, which leaves the reader just past the
			// size field.
			if (dwSize <= 0)
				return -1;

			short round = reader.ReadInt16();
			if (round < 0 || round > 0)
				return -1;

			short ver = reader.ReadInt16();
			// A negative version skips the contents but still succeeds. Every path after this
			// point seeks to l + dwSize, so any bytes after the state inside the block are
			// skipped.
			if (ver >= 0)
			{
				if (base.ReadFields(reader) != 0)
				{
					reader.SetPosition(l + dwSize);
					return -1;
				}

				if (state.Read(reader) != 0)
				{
					reader.SetPosition(l + dwSize);
					return -1;
				}
			}

			reader.SetPosition(l + dwSize);
			return 0;
		}





		public override void Write(IBinaryWriter writer)
		{
			BlockLengthPatcher i = new BlockLengthPatcher(writer);
			i.BeginBlock();

			short round = 0;
			writer.WriteInt16(round);

			short ver = 0;
			writer.WriteInt16(ver);

			base.WriteFields(writer);
			state.Write(writer);

			i.EndBlock();
		}





		public override object GetObject()
		{
			return this.Clone();
		}

		#endregion
	} // CompositeFilter
}
