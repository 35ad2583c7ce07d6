/*
 * Attribute that names a type whose instance describes a table relationship; that instance is
 * built only on the first read of Relationship, and at most once.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Threading;

namespace DORRINIA.Core.Data.MsSql.Mapping {
	[AttributeUsage( AttributeTargets.All, AllowMultiple = true )]
	public sealed class TableRelationshipAttribute : Attribute {
		private readonly Lazy<ITableRelationship> m_relationship;

		/// <param name="descriptorType">This type must implement <see cref="ITableRelationship{T1,T2}"/>.</param>
		/// <exception cref="ArgumentNullException"/>
		/// <exception cref="InvalidCastException"/>
		/// <exception cref="MissingMethodException"/>
		/// <exception cref="TargetInvocationException"/>
		[SuppressMessage( "Microsoft.Reliability", "CA2000:DisposeObjectsBeforeLosingScope", Justification = "it is disposed via lazy" )]
		public TableRelationshipAttribute( Type descriptorType ) {
			// Construction errors surface on the first read of Relationship, not here; with
			// ExecutionAndPublication, a thrown exception is cached and rethrown on later reads.
			m_relationship = new Lazy<ITableRelationship>( () => CreateRelationship( descriptorType ), LazyThreadSafetyMode.ExecutionAndPublication );
		}

		public ITableRelationship Relationship {
			get { return m_relationship.Value; }
		}

		/// <exception cref="InvalidCastException"/>
		/// <exception cref="MissingMethodException"/>
		/// <exception cref="TargetInvocationException"/>
		private static ITableRelationship CreateRelationship( Type descriptorType ) {
			// Needs a public parameterless constructor, and the cast fails if the type does not
			// implement ITableRelationship.
			var descriptor = Activator.CreateInstance( descriptorType );
			return (ITableRelationship)descriptor;
		}
	}
}
