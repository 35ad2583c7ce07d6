namespace DORRINIA
{
	/// <summary>
	/// Attempts to find specific objects.
	/// </summary>
	/// <typeparam name="TResult">The type of the object searched for.</typeparam>
	/// <param name="result">When this method returns, contains the object of type <typeparamref name="TResult"/> if found; otherwise, <see langword="null"/>.</param>
	/// <returns><see langword="true"/> if they are found; otherwise, <see langword="false"/>.</returns>
	public delegate bool TryGetFunc<TResult>(out TResult result);

	/// <summary>
	/// Attempts to find specific objects.
	/// </summary>
	/// <typeparam name="T">The type of the object sought after.</typeparam>
	/// <typeparam name="TResult">The type of the object searched for.</typeparam>
	/// <param name="arg">An argument.</param>
	/// <param name="result">When this method returns, contains the object of type <typeparamref name="TResult"/> if found; otherwise, <see langword="null"/>.</param>
	/// <returns><see langword="true"/> if the objects are found; otherwise, <see langword="false"/>.</returns>
	public delegate bool TryGetFunc<T, TResult>(T arg, out TResult result);

	/// <summary>
	/// Attemts to find specific objects.
	/// </summary>
	/// <typeparam name="T1">The first type of object sought after.</typeparam>
	/// <typeparam name="T2">The second type of object sought after.</typeparam>
	/// <typeparam name="TResult">The type of the object searched for.</typeparam>
	/// <param name="arg1">The first argument.</param>
	/// <param name="arg2">The second argument.</param>
	/// <param name="result">When this method returns, contains the object of type <typeparamref name="TResult"/> if found; otherwise, <see langword="null"/>.</param>
	/// <returns><see langword="true"/> if the objects are found; otherwise, <see langword="false"/>.</returns>
	public delegate bool TryGetFunc<T1, T2, TResult>(T1 arg1, T2 arg2, out TResult result);

	/// <summary>
	/// Attempts to find specific objects.
	/// </summary>
	/// <typeparam name="T1">The first type of object sought after.</typeparam>
	/// <typeparam name="T2">The second type of object sought after.</typeparam>
	/// <typeparam name="T3">The third type of object sought after.</typeparam>
	/// <typeparam name="TResult">The type of the object searched for.</typeparam>
	/// <param name="arg1">The first argument.</param>
	/// <param name="arg2">The second argument.</param>
	/// <param name="arg3">The third argument.</param>
	/// <param name="result">When this method returns, contains the object of type <typeparamref name="TResult"/> if found; otherwise, <see langword="null"/>.</param>
	/// <returns><see langword="true"/> if the objects are found; otherwise, <see langword="false"/>.</returns>
	public delegate bool TryGetFunc<T1, T2, T3, TResult>(T1 arg1, T2 arg2, T3 arg3, out TResult result);

	/// <summary>
	/// Attempts to find specific objects.
	/// </summary>
	/// <typeparam name="T1">The first type of object sought after.</typeparam>
	/// <typeparam name="T2">The second type of object sought after.</typeparam>
	/// <typeparam name="T3">The third type of object sought after.</typeparam>
	/// <typeparam name="T4">The fourth type of object sought after.</typeparam>
	/// <typeparam name="TResult">The type of the object searched for.</typeparam>
	/// <param name="arg1">The first argument.</param>
	/// <param name="arg2">The second argument.</param>
	/// <param name="arg3">The third argument.</param>
	/// <param name="arg4">The fourth argument.</param>
	/// <param name="result">When this method returns, contains the object of type <typeparamref name="TResult"/> if found; otherwise, <see langword="null"/>.</param>
	/// <returns><see langword="true"/> if the objects are found; otherwise, <see langword="false"/>.</returns>
	public delegate bool TryGetFunc<T1, T2, T3, T4, TResult>(T1 arg1, T2 arg2, T3 arg3, T4 arg4, out TResult result);

	/// <summary>
	/// Attempts to find specific objects.
	/// </summary>
	/// <typeparam name="T1">The first type of object sought after.</typeparam>
	/// <typeparam name="T2">The second type of object sought after.</typeparam>
	/// <typeparam name="T3">The third type of object sought after.</typeparam>
	/// <typeparam name="T4">The fourth type of object sought after.</typeparam>
	/// <typeparam name="T5">The fifth type of object sought after.</typeparam>
	/// <typeparam name="TResult">The type of the object searched for.</typeparam>
	/// <param name="arg1">The first argument.</param>
	/// <param name="arg2">The second argument.</param>
	/// <param name="arg3">The third argument.</param>
	/// <param name="arg4">The fourth argument.</param>
	/// <param name="arg5">The fifth argument.</param>
	/// <param name="result">When this method returns, contains the object of type <typeparamref name="TResult"/> if found; otherwise, <see langword="null"/>.</param>
	/// <returns><see langword="true"/> if the objects are found; otherwise, <see langword="false"/>.</returns>
	public delegate bool TryGetFunc<T1, T2, T3, T4, T5, TResult>(T1 arg1, T2 arg2, T3 arg3, T4 arg4, T5 arg5, out TResult result);
}
