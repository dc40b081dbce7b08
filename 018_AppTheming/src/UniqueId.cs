/*
 * Hands out process-wide sequential ids starting at 0, under a lock; each instance converts
 * implicitly to its long id.
 */
namespace s4dti
{
	internal class UniqueId
	{
		private static long nextId = 0L;

		private static object idLock = new object();

		private readonly long id;

		public UniqueId()
		{
			lock (idLock)
			{
				long num = nextId++;
				id = num;
			}
		}

		public static implicit operator long(UniqueId uniqueId)
		{
			return uniqueId.id;
		}
	}
}
