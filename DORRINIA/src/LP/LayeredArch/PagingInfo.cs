namespace DORRINIA.LP.LayeredArch {
	/// <summary>
	/// Encapusalte the page size and number
	/// </summary>
	public sealed class PagingInfo {
		private readonly int m_pageSize;
		private readonly int m_pageNumber;

		/// <summary>
		/// Values are stored as given with no range check; whether PageNumber counts from zero or
		/// one is left to the consumer.
		/// </summary>
		public PagingInfo(
			int pageSize,
			int pageNumber
			) {
			m_pageSize = pageSize;
			m_pageNumber = pageNumber;
		}

		public int PageSize { get { return m_pageSize; } }

		public int PageNumber { get { return m_pageNumber; } }
	}

	/// <summary>
	/// Used to encapsulte a set of fields
	/// </summary>
	public abstract class FieldedObject {
		/// <summary>
		/// Get the field of the collection
		/// </summary>
		protected FieldCollection Fields {
			get {
				return m_fields;
			}
		}
		/// <summary>
		/// Created with the object, so Fields is never null and all subclasses track changes
		/// through this one collection.
		/// </summary>
		private readonly FieldCollection m_fields = new FieldCollection();
	}

	/// <summary>
	/// Exposes the change tracking of the underlying fields
	/// </summary>
	public abstract class ExposedFieldedObject : FieldedObject {
		/// <summary>
		/// See if any of the fields in the collection have been modified
		/// </summary>
		public bool Modified {
			get {
				return Fields.Modified;
			}
		}

		/// <summary>
		/// Commit the change of all fields
		/// </summary>
		public void CommitChanges() {
			// Applies to every field in the collection, modified or not.
			foreach( IField field in Fields ) {
				field.CommitChanges();
			}
		}

		/// <summary>
		/// Rollback the change of all fields
		/// </summary>
		public void RollbackChanges() {
			foreach( IField field in Fields ) {
				field.RollbackChanges();
			}
		}
	}
}
