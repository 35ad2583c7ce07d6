/*
 * Maps a database field name to another string.
 */
namespace DORRINIA.LP.LayeredArch.Data {
	public interface IDatabaseFieldMapper {
		string MapField( string databaseField );
	}
}
