using System;
using System.Collections.Generic;

/// <summary>
/// PriorityQueue key: First is the priority, Second the insertion serial.
/// </summary>
public class Pair<T>
{
    public T First;
    public T Second;

    public Pair(T first, T second)
    {
        First = first;
        Second = second;
    }
}

/// <summary>
/// Orders pairs by First and then by Second, both ascending, so the lowest priority comes first
/// and equal priorities keep their insertion order.
/// </summary>
public class PairComparer<T> : IComparer<Pair<T>> where T : IComparable<T>
{
    public int Compare(Pair<T> x, Pair<T> y)
    {
        int result = x.First.CompareTo(y.First);
        if (result != 0)
            return result;
        return x.Second.CompareTo(y.Second);
    }
}
