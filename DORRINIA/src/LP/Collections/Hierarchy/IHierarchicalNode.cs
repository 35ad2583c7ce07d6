using System.Collections.Generic;

namespace DORRINIA.LP.Collections.Hierarchy
{
	/// <summary>
	/// Defines a node within a single-parent hierarchical structure.
	/// </summary>
	/// <typeparam name="T">The type of each node of the hierarchy.</typeparam>
	public interface IHierarchicalNode<out T>
		where T : IHierarchicalNode<T>
	{
		/// <summary>
		/// Gets the single parent of this node, or <see langword="null"/> if it is a root node.
		/// </summary>
		/// <returns>The single parent of this node, or <see langword="null"/> if it is a root node.</returns>
		T GetParent();

		/// <summary>
		/// Gets the children immediate of this node.
		/// </summary>
		/// <returns>The children immediate of this node.</returns>
		IEnumerable<T> GetChildren();
	}
}
