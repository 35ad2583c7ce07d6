/*
 * Yields every node under a root in post-order, each node after all its descendants and children
 * in their own order, using two stacks instead of recursion.
 */
using System.Collections.Generic;
using System.Linq;

namespace DORRINIA.LP.Collections.Hierarchy.Traversal {
	/// <summary>
	/// Implementation of hierarchical-node post-order traverser
	/// </summary>
	internal sealed class HierarchicalNodePostOrderTraverser<T> : IHierarchicalNodeTraverser<T> where T : IHierarchicalNode<T> {
		IEnumerable<T> IHierarchicalNodeTraverser<T>.Traverse( T nodeToTraverse ) {
			var toTraverseStack = new Stack<T>();
			var inDescendentTraversalStack = new Stack<T>();
			toTraverseStack.Push( nodeToTraverse );
			while( toTraverseStack.Count > 0 ) {
				var current = toTraverseStack.Peek();
				var children = current.GetChildren();
				if( children.CountIsGreaterThan( 0 ) ) {
					// Finding the current node on top of the second stack means its descendants
					// were all yielded, so it is now due.
					if( inDescendentTraversalStack.Count == 0 || !inDescendentTraversalStack.Peek().Equals( current ) ) {
						inDescendentTraversalStack.Push( current );
						// Children are pushed in reverse so the first child is on top: for A with
						// children B and C, the output is B, C, A.
						children.Reverse().ForEach( toTraverseStack.Push );
						continue;
					} else {
						inDescendentTraversalStack.Pop();
					}
				}
				toTraverseStack.Pop();
				yield return current;
			}
		}
	}
}
