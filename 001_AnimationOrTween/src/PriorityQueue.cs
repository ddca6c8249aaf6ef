using System.Collections.Generic;
/// <summary>
/// Sorted by priority and then by insertion serial, so equal priorities come out
/// first-in-first-out. Which way priority is ordered depends on PairComparer.
/// </summary>
class PriorityQueue<T>
{
    // list of priorities and their items
    private SortedList<Pair<int>, T> _list;
    // serial number of the item to maintain FIFO
    private int serialNumber;

    // constructors
    public PriorityQueue()
    {
        // Serials start at 1 and only ever grow, so each key is unique; after int.MaxValue
        // additions the serial wraps to a negative number and ordering among equal priorities
        // breaks.
        serialNumber = 1;
        _list = new SortedList<Pair<int>, T>(new PairComparer<int>());
    }
    // destructor
    ~PriorityQueue()
    {
        // Runs on the finalizer thread, and only clears the list.
        Clear();
    }

    /// <summary>
    /// insert specified item into the priority queue with specified priority; 
    /// item is inserted at back
    /// </summary>
    /// <param name="item">T</param>
    /// <param name="priority">int</param>
    public void Enqueue(T item, int priority)
    {
        _list.Add(new Pair<int>(priority, serialNumber), item);
        serialNumber++;
    }
    /// <summary>
    /// return and remove item at the front of the priority queue
    /// </summary>
    /// <returns></returns>
    public T Dequeue()
    {
        // An empty queue returns default(T), which cannot be told apart from a stored default
        // value.
        if (_list.Count == 0)
            return default(T);

        T t = _list[_list.Keys[0]];
        // Index 0 is the lowest key under the comparer, which is the front of the queue.
        _list.RemoveAt(0);
        return t;
    }
    /// <summary>
    /// return and remove item from the queue with specific value
    /// </summary>
    /// <param name="specificValue">T</param>
    /// <returns></returns>
    public T Dequeue(T specificValue)
    {
        // Uses the default equality of T, so only the first matching value is removed.
        int index = _list.IndexOfValue(specificValue);
        if (index >= _list.Count || index < 0)
            return default(T);
        // Returns the stored instance, which can differ from the argument when equality is
        // overridden.
        T t = _list.Values[index];
        _list.RemoveAt(index);
        return t;
    }
    /// <summary>
    /// return the item at the front of the priority queue
    /// </summary>
    /// <returns></returns>
    public T Front
    {
        get
        {
            try
            {
                // The try/catch means any exception, such as one thrown from the comparer, also
                // yields default(T).
                if (_list.Count == 0)
                    return default(T);

                return _list[_list.Keys[0]];
            }
            catch
            {
                return default(T);
            }
        }
    }
    /// <summary>
    /// return the item at the specified index
    /// </summary>
    /// <param name="index">int</param>
    /// <returns></returns>
    public T Item(int index)
    {
        // Index counts positions in sorted order, not insertion order.
        if (index >= _list.Count || index < 0)
            return default(T);
        T t = _list.Values[index];
        return t;
    }
    /// <summary>
    /// item with specified value will be removed from the queue and inserted at back, 
    /// as if it has just arrived
    /// </summary>
    /// <param name="specificValue">T</param>
    /// <param name="priority">int</param>
    public void Reinsert(T specificValue, int priority)
    {
        int index = _list.IndexOfValue(specificValue);
        if (index >= _list.Count || index < 0)
            return;
        T t = _list.Values[index];
        _list.RemoveAt(index);
        // The item gets a new serial number, so among equal priorities it goes behind all existing
        // items.
        Enqueue(t, priority);
    }
    /// <summary>
    /// GetKey
    /// </summary>
    /// <param name="index"></param>
    /// <returns></returns>
    public Pair<int> GetKey(int index)
    {
        // A negative index is not checked here and throws from Keys.
        if (index >= _list.Count)
            return null;
        Pair<int> p = _list.Keys[index];
        return p;
    }
    /// <summary>
    /// get number of items currently in the queue
    /// </summary>
    public int Count
    {
        get { return _list.Count; }
    }
    /// <summary>
    /// clear all items from the queue
    /// </summary>
    public void Clear()
    {
        // Guards the case where the finalizer runs before the constructor has set _list.
        if (_list != null)
            _list.Clear();
    }
}
