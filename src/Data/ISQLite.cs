using SQLite;

namespace Ralsarex.ZalviDex.Data
{
	/// <summary>
	/// S ql lite.
	/// </summary>
	public interface ISQLite
	{
		/// <summary>
		/// Gets the connection.
		/// </summary>
		/// <returns>The connection.</returns>
		SQLiteConnection GetConnection();

		/// <summary>
		/// Gets the async connection.
		/// </summary>
		/// <returns>The async connection.</returns>
		SQLiteAsyncConnection GetAsyncConnection();
	}
}
