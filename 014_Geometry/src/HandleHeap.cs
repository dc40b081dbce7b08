/*
 * Provides a priority queue whose items can later be removed through the handles returned when
 * they are added. HandleHeap keeps a one-based binary heap of node indices, and each node records
 * its value and its current heap slot so a handle can find it. Freed nodes are chained into a free
 * list through their Position field. StagedPriorityQueue collects items in an array until Seal
 * sorts them once; later items go into the HandleHeap. Dequeue and Peek take whichever comes first
 * by the precedence delegate: the end of the sorted order or the heap top. Seal must run before
 * Dequeue, Peek or removing a staged item, since those read the sorted order.
 */
namespace Geometry
{
  internal class HandleHeap<T>
      where T : class
  {
    public delegate bool Precedence(T first, T second);

    private Precedence precedes;
    private int[] heap;
    private Node[] nodes;
    /// <summary>
    /// freeNode heads the chain of reusable nodes; zero means none, which is why node indices start
    /// at one.
    /// </summary>
    private int count, capacity, freeNode;
    /// <summary>
    /// Until Heapify runs, Insert only appends and leaves the ordering to Heapify.
    /// </summary>
    private bool heapified;

    public bool IsEmpty { get { return count == 0; } }

    public HandleHeap(int capacity, Precedence precedes)
    {
      this.precedes = precedes;
      heap = new int[capacity + 1];
      nodes = new Node[capacity + 1];
      count = 0; this.capacity = capacity; freeNode = 0; heapified = false;
      // Slot 1 points at a preallocated node with a default value, so Peek on an empty heap
      // returns default(T), and the first Insert reuses node 1.
      heap[1] = 1;
      nodes[1] = new Node() { Value = default(T) };
    }

    private void SiftDown(int position)
    {
      int node = heap[position];
      while (true)
      {
        int child = position << 1;
        // child < count means a right child exists at child + 1; it is chosen when it precedes the
        // left child.
        if (child < count)
          if (precedes(nodes[heap[child + 1]].Value, nodes[heap[child]].Value)) child++;
        // Reading heap[child] before the child > count test stays inside the array because Insert
        // keeps 2 * count at or below capacity.
        int childNode = heap[child];
        if (child > count || precedes(nodes[node].Value, nodes[childNode].Value)) break;
        heap[position] = childNode;
        nodes[childNode].Position = position;
        position = child;
      }
      heap[position] = node;
      nodes[node].Position = position;
    }

    private void SiftUp(int position)
    {
      int node = heap[position];
      while (true)
      {
        int parent = position >> 1;
        int parentNode = heap[parent];
        // parent == 0 is tested first, so slot 0, whose node is null, is never compared.
        if (parent == 0 || precedes(nodes[parentNode].Value, nodes[node].Value)) break;
        heap[position] = parentNode;
        nodes[parentNode].Position = position;
        position = parent;
      }
      heap[position] = node;
      nodes[node].Position = position;
    }

    public void Heapify()
    {
      // Sifting every slot from count down to 1 orders each subtree before its parent is sifted.
      int position = count;
      while (position >= 1)
      {
        SiftDown(position);
        position--;
      }
      heapified = true;
    }

    public fi Insert(T value)
    {
      int position = ++count;
      // For example, with capacity 4 a third item gives 3 * 2 > 4, so both arrays grow to 9
      // entries.
      if (position * 2 > capacity)
      {
        capacity <<= 1;
        System.Array.Resize(ref heap, capacity + 1);
        System.Array.Resize(ref nodes, capacity + 1);
      }
      int node;
      // The most recently freed node is reused; with none free, the node index equals the new
      // slot.
      if (freeNode == 0) node = position; else { node = freeNode; freeNode = nodes[node].Position; }
      heap[position] = node;
      if (nodes[node] == null)
        nodes[node] =
          new Node() { Value = value, Position = position };
      else
      {
        nodes[node].Position = position; nodes[node].Value = value;
      }
      if (heapified)
        SiftUp(position);
      return new fi() { b = node };
    }

    public T Dequeue()
    {
      int node = heap[1];
      T value = nodes[node].Value;
      if (count > 0)
      {
        // The last slot's node fills the root, and the old root node joins the free list.
        heap[1] = heap[count];
        nodes[heap[1]].Position = 1;
        nodes[node].Value = default(T);
        nodes[node].Position = freeNode;
        freeNode = node;
        if (--count > 0) SiftDown(1);
      }
      return value;
    }

    public T Peek()
    {
      return nodes[heap[1]].Value;
    }

    public void Remove(fi handle)
    {
      int node = handle.b;
      int position = nodes[node].Position;
      heap[position] = heap[count];
      nodes[heap[position]].Position = position;
      // If the removed slot was the last one, nothing moved. Otherwise the moved item sifts down
      // when it is at the root or its parent precedes it, and up in every other case.
      if (position <= --count)
      {
        if (position <= 1 || precedes(nodes[heap[position >> 1]].Value, nodes[heap[position]].Value))
          SiftDown(position);
        else
          SiftUp(position);
      }
      nodes[node].Value = default(T);
      nodes[node].Position = freeNode;
      freeNode = node;
    }

    protected class Node
    {
      internal T Value;
      internal int Position;
    }
  }

  internal class StagedPriorityQueue<T>
      where T : class
  {
    private HandleHeap<T>.Precedence precedes;
    private HandleHeap<T> heap;
    private T[] staged;
    /// <summary>
    /// order holds staged indices sorted so that the item which comes first by precedes sits at the
    /// highest used position.
    /// </summary>
    private int[] order;
    private int stagedCount, stagedCapacity;
    private bool isSealed;

    public bool IsEmpty
    {
      get
      {
        if (stagedCount == 0)
          return heap.IsEmpty;
        else
          return false;
      }
    }

    public StagedPriorityQueue(int capacity, HandleHeap<T>.Precedence precedes)
    {
      this.precedes = precedes;
      heap = new HandleHeap<T>(capacity, precedes);
      staged = new T[capacity];
      stagedCount = 0; stagedCapacity = capacity;
      isSealed = false;
    }

    private static void Swap(ref int first, ref int second)
    {
      int temp = first;
      first = second;
      second = temp;
    }

    public void Seal()
    {
      System.Collections.Generic.Stack<Range> ranges = new System.Collections.Generic.Stack<Range>();
      uint random = 2016473283;
      int low = 0;
      int high = stagedCount - 1;
      int i, j;
      order = new int[stagedCount + 1];
      int next = 0;
      for (i = low; i <= high; i++)
      {
        order[i] = next;
        next++;
      }
      ranges.Push(new Range() { Low = low, High = high });
      while (ranges.Count > 0)
      {
        Range range = ranges.Pop();
        low = range.Low; high = range.High;
        // Ranges of more than 11 items are partitioned around a random pivot; smaller ranges fall
        // through to the insertion sort.
        while (high > low + 10)
        {
          random = random * 1539415821u + 1u;
          // The long cast keeps the remainder non-negative, because the uint can exceed the int
          // range.
          i = low + (int)((long)random % (high - low + 1));
          int pivot = order[i];
          order[i] = order[low];
          order[low] = pivot;
          i = low - 1; j = high + 1;
          while (true)
          {
            i++;
            if (precedes(staged[order[i]], staged[pivot]))
            {
              do
                j--;
              while (!precedes(staged[pivot], staged[order[j]]));
              Swap(ref order[i], ref order[j]);
              if (i >= j) break;
            }
          }
          Swap(ref order[i], ref order[j]);
          // Pushing the larger side and looping on the smaller keeps the stack shallow.
          if (i - low < high - j)
          {
            ranges.Push(new Range() { Low = j + 1, High = high });
            high = i - 1;
          }
          else
          {
            ranges.Push(new Range() { Low = low, High = i - 1 });
            low = j + 1;
          }
        }
        for (i = low + 1; i <= high; i++)
        {
          int item = order[i];
          j = i;
          // An item shifts left past neighbours it does not precede, so items that come first end
          // up later in order.
          for (; j > low && !precedes(staged[item], staged[order[j - 1]]); j--) order[j] = order[j - 1];
          order[j] = item;
        }
      }
      // Capacity is pinned to the count, since Add no longer stages after sealing.
      stagedCapacity = stagedCount;
      isSealed = true;
      heap.Heapify();
    }

    public fi Add(T value)
    {
      if (isSealed)
        return heap.Insert(value);
      else
      {
        ++stagedCount;
        if (stagedCount >= stagedCapacity)
        {
          stagedCapacity <<= 1;
          System.Array.Resize(ref staged, stagedCapacity);
        }
        staged[stagedCount - 1] = value;
        // Staged handles run -1, -2, and so on, and Remove maps -3 back to slot 2. Heap handles
        // are node indices of at least 1, so the sign tells the two kinds apart.
        return new fi() { b = -stagedCount };
      }
    }

    public T Dequeue()
    {
      if (stagedCount == 0) return heap.Dequeue();
      T candidate = staged[order[stagedCount - 1]];
      if (!heap.IsEmpty)
      {
        T top = heap.Peek();
        // The heap item is taken only when it precedes the staged candidate.
        if (precedes(top, candidate)) return heap.Dequeue();
      }
      // Drops the taken item along with any removed null entries now at the end of the order, so
      // the next candidate is live.
      do
        stagedCount--;
      while (stagedCount > 0 && staged[order[stagedCount - 1]] == null);
      return candidate;
    }

    public T Peek()
    {
      if (stagedCount == 0) return heap.Peek();
      T candidate = staged[order[stagedCount - 1]];
      if (heap.IsEmpty) return candidate;
      T top = heap.Peek();
      if (precedes(top, candidate)) return top;
      return candidate;
    }

    public void Remove(fi handle)
    {
      int index = handle.b;
      if (index >= 0)
      { heap.Remove(handle); return; }
      // Only trailing nulls are trimmed here. Nulls deeper in the order are skipped when Dequeue
      // reaches them.
      staged[-index - 1] = default(T);
      while (stagedCount > 0 && staged[order[stagedCount - 1]] == null) stagedCount--;
    }

    private class Range
    {
      internal int Low;
      internal int High;
    }
  }
}
