using System.Collections.Generic;

/// <summary>
/// Base of the path finders: FindPath over a weighted adjacency dictionary.
/// </summary>
public abstract class IPathfinding
{
    public abstract List<T> FindPath<T>(Dictionary<T, Dictionary<T, int>> edges, T originNode, T destinationNode) where T : IGraphNode;

    /// <summary>
    /// The nodes an edge leads to from node; a node with no edges has none.
    /// </summary>
    protected List<T> GetNeigbours<T>(Dictionary<T, Dictionary<T, int>> edges, T node) where T : IGraphNode
    {
        Dictionary<T, int> next;
        if (edges.TryGetValue(node, out next))
            return new List<T>(next.Keys);
        return new List<T>();
    }
}
