/// <summary>
/// Implementers return an integer distance to another node.
/// </summary>
public interface IGraphNode
{
	int GetDistance(IGraphNode other);
}
