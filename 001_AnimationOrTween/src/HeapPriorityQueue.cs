/*
 * Min-heap priority queue kept in a list and ordered by the nodes' CompareTo, so Dequeue returns
 * the item that compares smallest. Index i has its parent at (i-1)/2 and its children at 2i+1 and
 * 2i+2. Enqueue appends and sifts up; Dequeue moves the last node to the root and sifts down.
 */
using System;
using System.Collections.Generic;

internal class HeapPriorityQueue<T> : IPriorityQueue<T>
{
    private List<PriorityQueueNode<T>> _queue;

    public HeapPriorityQueue()
    {
        this._queue = new List<PriorityQueueNode<T>>();
    }

    public int Count
    {
        get
        {
            return this._queue.Count;
        }
    }

    public void Enqueue(T item, int priority)
    {
        this._queue.Add(new PriorityQueueNode<T>(item, priority));
        int child = this._queue.Count - 1;
        int parent;
        for (; child > 0; child = parent)
        {
            // Child 5 has parent 2; sifting stops at the root or once the child is not smaller
            // than its parent.
            parent = (child - 1) / 2;
            if (this._queue[child].CompareTo(this._queue[parent]) >= 0)
                break;
            PriorityQueueNode<T> priorityQueueNode = this._queue[child];
            this._queue[child] = this._queue[parent];
            this._queue[parent] = priorityQueueNode;
        }
    }

    public T Dequeue()
    {
        // Requires Count > 0, because an empty queue throws at _queue[0].
        int lastIndex = this._queue.Count - 1;
        PriorityQueueNode<T> frontNode = this._queue[0];
        this._queue[0] = this._queue[lastIndex];
        this._queue.RemoveAt(lastIndex);
        lastIndex--;
        int parent = 0;
        while (true)
        {
            int child = parent * 2 + 1;
            if (child > lastIndex)
                break;
            int right = child + 1;
            // The smaller child is chosen, so the node moved up is never larger than its sibling.
            if (right <= lastIndex && this._queue[right].CompareTo(this._queue[child]) < 0)
                child = right;
            if (this._queue[parent].CompareTo(this._queue[child]) <= 0)
                break;
            PriorityQueueNode<T> swapNode = this._queue[parent];
            this._queue[parent] = this._queue[child];
            this._queue[child] = swapNode;
            parent = child;
        }
        return frontNode.Item;
    }
}
