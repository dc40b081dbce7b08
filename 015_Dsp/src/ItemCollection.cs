/*
 * Holds an ordered list of filters and saves or loads them as one binary block: length, version
 * and revision (both written as 0), a count, then a kind index and the filter's own data for each
 * item. The two maps must stay inverse so that written indices read back as the same kinds.
 */
using s3;
using System.Collections.Generic;

namespace s3 {
public class ItemCollection : ListBase<FilterBase>, IBinarySerializable, IReadable, IWritable, IObjectProvider {
	private static readonly Dictionary<FilterKind, int> KindToIndex = new Dictionary<FilterKind, int>{{FilterKind.ThirdOctaveSpectrum, 0}, {FilterKind.IirFilter, 1}, {FilterKind.FirFilter, 2}};
	private static readonly Dictionary<int, FilterKind> IndexToKind = new Dictionary<int, FilterKind>{{0, FilterKind.ThirdOctaveSpectrum}, {1, FilterKind.IirFilter}, {2, FilterKind.FirFilter}};
	public ItemCollection CloneItems() {
		var clone = new ItemCollection();
		CopyTo(clone);
		return clone;
	}
	public int Read(IBinaryReader reader) {
		var start = reader.GetPosition();
		var length = reader.ReadInt32();
		if(length <= 0)
			return -1;
		var version = reader.ReadInt16();
		if(version != 0)
			return -1;
		var revision = reader.ReadInt16();
		if(revision >= 0) {
			var count = reader.ReadInt32();
			// Existing items are dropped first, so a failure partway leaves only the items read so
			// far.
			Items.Clear();
			for(var i = 0; i < count; i++) {
				var index = reader.ReadInt32();
				if(!IndexToKind.ContainsKey(index))
					return -1;
				switch(IndexToKind[index]) {
				case FilterKind.ThirdOctaveSpectrum:
					Add(new ResponseGenerator());
					break;
				case FilterKind.IirFilter:
					Add(new SpectrumFilter());
					break;
				case FilterKind.FirFilter:
					Add(new CompositeFilter());
					break;
				}
				// Items[i] is the filter just added, since the list was cleared and each pass adds
				// exactly one item.
				if(((IBinarySerializable) Items[i]).Read(reader) != 0)
					return -1;
			}
		}
		// Seeking to start plus length skips any extra trailing data inside the block, leaving the
		// reader just past it.
		reader.SetPosition(start + length);
		return 0;
	}
	public void Write(IBinaryWriter writer) {
		var patcher = new BlockLengthPatcher(writer);
		patcher.BeginBlock();
		writer.WriteInt16(0);
		writer.WriteInt16(0);
		writer.WriteInt32(Items.Count);
		for(var i = 0; i < Items.Count; i++) {
			var kind = ((FilterBase) Items[i]).Kind;
			if(!KindToIndex.ContainsKey(kind))
				throw new System.ArgumentOutOfRangeException();
			var index = KindToIndex[kind];
			writer.WriteInt32(index);
			((IBinarySerializable) Items[i]).Write(writer);
		}
		patcher.EndBlock();
	}
	object IObjectProvider.GetObject() {
		return CloneItems();
	}
}
}
