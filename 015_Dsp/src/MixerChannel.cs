/*
 * Holds one mixer channel's settings (gain, balance, three flags and a filter collection), renders
 * them into a signal over a given scale, and saves or loads them as a versioned binary block.
 * Write emits revision 1, where the looping flag follows the filters; a revision 0 block loads
 * with looping left unchanged.
 */
using s3;

namespace s3 {
public class MixerChannel : IBinarySerializable, IReadable, IWritable, IObjectProvider {
	private const double SilenceLevel = -200;
	private double gain, balance;
	private bool isEnabled, useFinish, isLooping;
	private ItemCollection filters;
	public MixerChannel() {
		filters = new ItemCollection();
	}
	/// <summary>
	/// Filters are cloned, so the target gets its own collection instead of sharing this one.
	/// </summary>
	public void CopyTo(MixerChannel target) {
		target.Filters = filters.CloneItems();
		target.IsEnabled = isEnabled;
		target.UseFinish = useFinish;
		target.Gain = gain;
		target.Balance = balance;
		target.IsLooping = isLooping;
	}
	public MixerChannel Clone() {
		var clone = new MixerChannel();
		CopyTo(clone);
		return clone;
	}
	public ItemCollection Filters {
		set {
			filters = value;
		}
		get {
			return filters;
		}
	}
	public void Reset() {
		filters = new ItemCollection();
		isEnabled = false;
		useFinish = false;
		isLooping = false;
		gain = 0;
		balance = 0;
	}
	public bool IsSilent(bool checkEnabled) {
		if(checkEnabled && isEnabled)
			return true;
		// With zero balance and gain and both flags off, the answer rests on the filters: false as
		// soon as one is not passing, true for an empty collection.
		if(balance == 0 && gain == 0 && !useFinish && !isLooping) {
			for(var i = 0; i < filters.Count; i++) {
				if(!filters[i].IsPassing(checkEnabled))
					return false;
			}
			return true;
		}
		return false;
	}
	public ShortSignal Render(SampledScale scale) {
		ShortSignal result = null;
		if(IsSilent(true))
			result = new ShortSignal(scale.Duplicate());
		else if(isLooping) {
			result = new ShortSignal(scale.Duplicate());
			result.SetValue(SilenceLevel);
		} else {
			result = new ShortSignal(scale.Duplicate());
			// Filter outputs are subtracted in list order; Finish runs only when useFinish is set,
			// and before the balance offset and gain value are applied.
			for(var i = 0; i < filters.Count; i++)
				result.Subtract(filters[i].ComputeOutput(scale));
			if(useFinish)
				result.Finish();
			result.AddOffset(balance);
			result.SetValue(gain);
		}
		return result;
	}
	public bool IsEnabled {
		set {
			isEnabled = value;
		}
		get {
			return isEnabled;
		}
	}
	public bool UseFinish {
		set {
			useFinish = value;
		}
		get {
			return useFinish;
		}
	}
	public bool IsLooping {
		set {
			isLooping = value;
		}
		get {
			return isLooping;
		}
	}
	public double Gain {
		set {
			gain = value;
		}
		get {
			return gain;
		}
	}
	public double Balance {
		set {
			balance = value;
		}
		get {
			return balance;
		}
	}
	public int Read(IBinaryReader reader) {
		var start = reader.GetPosition();
		var length = reader.ReadInt32();
		if(length <= 0)
			return -1;
		var version = reader.ReadInt16();
		if(version < 0 || version > 0)
			return -1;
		var revision = reader.ReadInt16();
		if(revision >= 0) {
			// The reserved Int32 is read only to keep the following fields aligned; Write stores 0
			// there.
			var reserved = reader.ReadInt32();
			isEnabled = reader.ReadInt32() != 0;
			useFinish = reader.ReadInt32() != 0;
			gain = reader.ReadDouble();
			balance = reader.ReadDouble();
			// A failed filter read still seeks to the block's end before returning -1, leaving the
			// reader past the whole channel.
			if(filters.Read(reader) != 0) {
				reader.SetPosition(start + length);
				return -1;
			}
			if(revision >= 1)
				isLooping = reader.ReadInt32() != 0;
		}
		reader.SetPosition(start + length);
		return 0;
	}
	public void Write(IBinaryWriter writer) {
		var patcher = new BlockLengthPatcher(writer);
		patcher.BeginBlock();
		var version = (short) 0;
		writer.WriteInt16(version);
		var revision = (short) 1;
		writer.WriteInt16(revision);
		writer.WriteInt32(0);
		writer.WriteInt32(isEnabled ? 1 : 0);
		writer.WriteInt32(useFinish ? 1 : 0);
		writer.WriteDouble(gain);
		writer.WriteDouble(balance);
		filters.Write(writer);
		writer.WriteInt32(isLooping ? 1 : 0);
		patcher.EndBlock();
	}
	object IObjectProvider.GetObject() {
		return Clone();
	}
}
}
