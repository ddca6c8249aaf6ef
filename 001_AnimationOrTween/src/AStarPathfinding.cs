using System.Collections.Generic;

/// <summary>
/// A* over a weighted adjacency dictionary. The returned path runs from destination back toward
/// origin, excluding the origin. It is empty when the destination is unreachable.
/// </summary>
internal class AStarPathfinding : IPathfinding
{

	/// <summary>
	///  一群節點 id集合
	/// </summary>
	/// <typeparam name="T">一般來說是<see cref="Vector3"/></typeparam>
	/// <param name="edges"></param>
	/// <param name="originNode"></param>
	/// <param name="destinationNode"></param>
	/// <returns></returns>
	public override List<T> FindPath<T>(Dictionary<T, Dictionary<T, int>> edges, T originNode, T destinationNode)
	{
		// 創建隊列
		IPriorityQueue<T> frontier = new HeapPriorityQueue<T>();
		// 向隊列加入起點
		frontier.Enqueue(originNode, 0);

		// 路徑記錄
		Dictionary<T, T> cameFrom = new Dictionary<T, T>();
		// The origin maps to default(T) as a sentinel; the walk back stops before it.
		cameFrom.Add(originNode, default(T));
		// 起點->目的地 距離計算
		Dictionary<T, int> costSoFar = new Dictionary<T, int>();
		costSoFar.Add(originNode, 0);

		while (frontier.Count != 0)
		{
			// 從隊列裡面取出優先的結果
			T current = frontier.Dequeue();

			// Stopping as soon as the destination is dequeued gives the cheapest path, provided
			// the heuristic never overestimates.
			if (current.Equals(destinationNode))
				break;

			// 取得鄰近的節點
			List<T> neigbours = GetNeigbours(edges, current);

			foreach (T next in neigbours)
			{
				int newCost = costSoFar[current] + edges[current][next];

				// A node is re-enqueued whenever a cheaper cost is found, so the queue may hold
				// stale duplicates.
				if (!costSoFar.ContainsKey(next) || newCost < costSoFar[next])
				{
					costSoFar[next] = newCost;

					// 更新路徑記錄
					cameFrom[next] = current;

					int priority = newCost + Heuristic(destinationNode, next);
					frontier.Enqueue(next, priority);
				}
			}
		}

		List<T> path = new List<T>();
		//消失在這的路徑直到此已經無法跟路徑有連結
		if (!cameFrom.ContainsKey(destinationNode) || destinationNode.Equals(originNode))
			return path;
		path.Add(destinationNode);
		T current2 = destinationNode;
		// The destination differs from the origin here, so the walk never reaches the default(T)
		// sentinel.
		while (!cameFrom[current2].Equals(originNode))
		{
			T testPath = cameFrom[current2];
			path.Add(testPath);
			current2 = cameFrom[current2];
		}
		return path;
	}

	private int Heuristic<T>(T a, T b)
		where T : IGraphNode
	{

		return a.GetDistance(b);
	}
}
