using System.Collections.Generic;

namespace Solmevio.Persistency
{
	/// <summary>
	/// A table row: its table, its primary key field and its field values.
	/// </summary>
	public interface IRenrenorModel
	{
		string GetTableName();

		string GetPrimaryKey();

		string GetString(string sField);

		/// <summary>
		/// The field values as stored, encrypted fields still encrypted.
		/// </summary>
		Dictionary<string, string> ToDictonary();
	}
}
