using System.Collections.Generic;

namespace Chess
{
	/// <summary>
	/// The main line and the variations of a game: a move taken back stays in the tree, so the
	/// children of a node are every move tried from there.
	/// </summary>
	public class MoveTree
	{
		readonly MoveNode root;

		internal MoveTree(MoveNode root)
		{
			this.root = root;
		}

		/// <summary>The moves tried after node, or null when node is not in this tree.</summary>
		public IReadOnlyList<MoveNode> ChildrenOf(MoveNode node)
		{
			for (var n = node; n != null; n = n.Parent)
			{
				if (n == root)
					return node.Children;
			}
			return null;
		}
	}
}
