namespace DORRINIA
{
	/// <summary>
	/// Determines whether the specified objects are equal.
	/// </summary>
	/// <typeparam name="T">The type of objects to compare. This type parameter is contravariant. That is, you can use either the type you specified or any type that is less derived. For more information about covariance and contravariance, see <see href="https://msdn.microsoft.com/en-us/library/dd799517.aspx">Covariance and Contravariance</see> in Generics (C#), <see href="https://msdn.microsoft.com/en-us/library/dd799478.aspx">Covariance and Contravariance</see> in Generics (Visual Basic), or <see href="https://msdn.microsoft.com/en-us/library/ee207183.aspx">Variance in Generic Interfaces (C#)</see>.</typeparam>
	/// <param name="x">The first object to compare.</param>
	/// <param name="y">The second object to compare.</param>
	/// <returns><see langword="true" /> if the specified objects are equal; otherwise, <see langword="false" />.</returns>
	public delegate bool EqualityComparison<T>(T x, T y);
}
