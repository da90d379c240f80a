using System.Collections.Generic;

namespace Chess
{
	/// <summary>
	/// A move in the tree of played moves. The root stands for the start position: its Move is 0
	/// and SideMoved is the side that is not to move there.
	/// </summary>
	public class MoveNode
	{
		readonly List<MoveNode> children = new List<MoveNode>();

		internal MoveNode(int move, int sideMoved, MoveNode parent)
		{
			Move = move;
			SideMoved = sideMoved;
			Parent = parent;
		}

		public int Move { get; }

		public int SideMoved { get; }

		internal MoveNode Parent { get; }

		internal IReadOnlyList<MoveNode> Children => children;

		internal MoveNode ChildFor(int move)
		{
			foreach (var child in children)
			{
				if (child.Move == move)
					return child;
			}
			var node = new MoveNode(move, 1 - SideMoved, this);
			children.Add(node);
			return node;
		}
	}
}
