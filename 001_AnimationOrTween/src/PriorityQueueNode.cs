using System;

/// <summary>
/// One HeapPriorityQueue entry: the lower priority comes out first.
/// </summary>
internal class PriorityQueueNode<T> : IComparable<PriorityQueueNode<T>>
{
    public T Item;
    public int Priority;

    public PriorityQueueNode(T item, int priority)
    {
        Item = item;
        Priority = priority;
    }

    public int CompareTo(PriorityQueueNode<T> other)
    {
        return Priority.CompareTo(other.Priority);
    }
}
