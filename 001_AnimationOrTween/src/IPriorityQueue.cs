/// <summary>
/// A generic queue contract with int priorities; implementers decide which priority Dequeue returns
/// first.
/// </summary>
public interface IPriorityQueue<T>
{
	int Count
	{
		get;
	}
	void Enqueue(T item, int priority);
	T Dequeue();
}
