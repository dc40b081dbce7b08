/*
 * Repairs a speaker element's connection name and path list so they match an array type and a
 * library. Resolve must run the connection step first, because the slot step reads the connection
 * it finds. An unknown connection name falls back to the array type's first connection, or to an
 * empty name when there is none. The path list is then sized to one entry per slot. Each entry
 * that doesn't name a parameter of its slot's library entry falls back to that entry's first
 * parameter, or to an empty string.
 */
using eaba;

namespace Licensing
{
    class PropertyPathResolver
    {
        private readonly ArrayTypeDefinition arrayType;
        private readonly ReadOnlyItemList<LibraryEntry> library;
        private readonly SpeakerElement element;
        private NodeConnection connection;
        private int slotCount;

        public PropertyPathResolver(ArrayTypeDefinition arrayType, ReadOnlyItemList<LibraryEntry> library, SpeakerElement element)
        {
            this.arrayType = arrayType;
            this.library = library;
            this.element = element;
        }

        public void Resolve()
        {
            ResolveConnection();
            ResolveSlots();
        }

        private void ResolveConnection()
        {
            connection = arrayType.Connections.Find(element.Name);
            if (connection == null)
            {
                // The element's name is overwritten with the fallback, so the repair persists on
                // the element.
                element.Name = arrayType.Connections.Count == 0 ? "" : arrayType.Connections[0].Name;
                connection = arrayType.Connections.Find(element.Name);
            }
        }

        private void ResolveSlots()
        {
            // With no connection there are no slots, so the path list ends up empty.
            slotCount = connection == null ? 0 : connection.Slots.Count;
            AdjustPathCount();
            for (var index = 0; index < slotCount; index++)
            {
                ResolveSlot(index);
            }
        }

        private void AdjustPathCount()
        {
            // A length mismatch discards all existing paths rather than keeping a prefix; for
            // example, 2 paths for 3 slots become 3 empty strings.
            if (element.Path.Count != slotCount)
            {
                element.Path.Clear();
            }
            while (element.Path.Count < slotCount)
            {
                element.Path.Add("");
            }
        }

        private void ResolveSlot(int index)
        {
            var entry = FindLibraryEntry(index);
            // A slot whose library entry isn't found keeps its current path unchanged.
            if (entry == null)
            {
                return;
            }

            if (entry.Parameters.Find(element.Path[index]) == null)
            {
                element.Path[index] = entry.Parameters.Count > 0 ? entry.Parameters[0].Name : "";
            }
        }

        private LibraryEntry FindLibraryEntry(int index)
        {
            // Only the entry-name part of the slot is used for the library lookup; slotName is
            // ignored.
            connection.Slots[index].GetParts(out var slotName, out var entryName);
            var entry = library.Find(entryName);

            return entry;
        }
    }
}
