using System;
using System.Collections.Generic;
using System.Data.SqlTypes;

namespace DORRINIA.Core.Data.MsSql.SqlTypes {
	/// <summary>
	/// Defines a mechanism for comparing two values of the same type
	/// that is compatible with the <c>uniqueidentifier</c> MS SQL
	/// mechanism for comparing two values.
	/// </summary>
	public sealed class MsSqlGuidComparer : IComparer<Guid> {
		/// <summary>
		/// <para>Defines a mechanism for comparing two values of the same type
		/// that is compatible with the <c>uniqueidentifier</c> MS SQL
		/// mechanism for comparing two values.</para>
		/// <para>(This object is immutable and is an instance of the
		/// <see cref="MsSqlGuidComparer"/> type.</para>
		/// </summary>
		/// <remarks>
		/// See the
		/// <see href="http://msdn.microsoft.com/en-us/library/system.data.sqltypes.sqlguid.aspx">
		/// System.Data.SqlTypes.SqlGuid</see>
		/// type at MSDN.
		/// </remarks>
		public static readonly IComparer<Guid> Instance = new MsSqlGuidComparer();

		/// <summary>
		/// Initializes a new instance of the <see cref="MsSqlGuidComparer"/> class.
		/// </summary>
		private MsSqlGuidComparer() {
		}

		/// <summary>
		/// SqlGuid orders by byte groups starting from the last six bytes, so the result differs
		/// from Guid.CompareTo; sorting with this comparer matches ORDER BY on a uniqueidentifier
		/// column.
		/// </summary>
		int IComparer<Guid>.Compare(Guid x, Guid y) {
			SqlGuid sqlX = new SqlGuid(x);
			SqlGuid sqlY = new SqlGuid(y);

			int value = sqlX.CompareTo(sqlY);
			return value;
		}

		/// <summary>
		/// Compares two <see cref="Guid"/> structures using the Microsoft SQL
		/// Server comparison method.
		/// </summary>
		/// <param name="x">The first <see cref="Guid"/> to compare.</param>
		/// <param name="y">The second <see cref="Guid"/> to compare.</param>
		/// <returns>
		/// An signed integer that indicates the relative values of <paramref name="x"/>
		/// and <paramref name="y"/>, as shown in the following table.
		/// <para><table border="1">
		///		<tr>
		///			<th>Value</th>
		///			<th>Meaning</th>
		///		</tr>
		///		<tr>
		///			<td>Less than zero</td>
		///			<td><paramref name="x"/> is less than <paramref name="y"/>.</td>
		///		</tr>
		///		<tr>
		///			<td>Zero</td>
		///			<td><paramref name="x"/> equals <paramref name="y"/>.</td>
		///		</tr>
		///		<tr>
		///			<td>Greater than zero</td>
		///			<td><paramref name="x"/> is greater than <paramref name="y"/>.</td>
		///		</tr>
		/// </table></para>
		/// </returns>
		/// <remarks>
		/// You can use this method when you have an array or collection of <see cref="Guid"/>
		/// values that you want to sort by using methods such as those in the <see cref="Array"/>
		/// class.
		///	<para>
		///	To use it, you need to call a method that takes a parameter of type
		/// <see cref="IComparer{T}"/> where <c>T</c> is <see cref="Guid"/> and
		/// supply it the value of the <see cref="Instance"/> property. For example
		/// call the
		/// <see cref="Array.Sort{T}(T[], System.Collections.Generic.IComparer{T})">
		/// static Array.Sort</see> method.
		/// </para>
		/// </remarks>
		/// <seealso cref="Instance"/>
        public static int Compare(Guid x, Guid y) {
			// Goes through the shared Instance so the static and interface calls always agree.
			return Instance.Compare(x, y);
		}
	}
}
