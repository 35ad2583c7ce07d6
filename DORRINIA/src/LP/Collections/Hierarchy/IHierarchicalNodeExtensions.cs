/*
 * Adds a TraversePostOrder extension that hands the node to a new post-order traverser and returns
 * that traverser's sequence.
 */
using System.Collections.Generic;
using DORRINIA.LP.Collections.Hierarchy.Traversal;
using DORRINIA.LP.Collections.Hierarchy;

namespace DORRINIA.LP.Collections.Hierarchy {
	public static class IHierarchicalNodeExtensions {

		public static IEnumerable<T> TraversePostOrder<T>( this T node )
			where T : IHierarchicalNode<T> {
			IHierarchicalNodeTraverser<T> traverser = new HierarchicalNodePostOrderTraverser<T>();
			return traverser.Traverse( node );
		}
	}
}
