/*
 * Yields the hierarchy nodes reached from a given starting node.
 */
using System.Collections.Generic;

namespace DORRINIA.LP.Collections.Hierarchy.Traversal
{
	internal interface IHierarchicalNodeTraverser<T>
		where T : IHierarchicalNode<T>
	{
		IEnumerable<T> Traverse(T node);
	}
}
