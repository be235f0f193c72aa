/*
 * Checks the persistency layer: a model's typed getters, its tracking of changed fields,
 * encryption of marked fields, the SQL statements built from a model, and the data manager's
 * checks when it is injected. A prefix-and-reverse encryption makes encrypted values easy to
 * predict, so "pw" is stored as "#wp". Row builds a "players" model with the key "id", a plain
 * "name" and an encrypted "secret". The tests need no database or engine.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Solmevio.Crypto;
using Solmevio.Persistency;
using Xunit;

public class PersistencyTests
{
	// Test doubles: the project has no model, encryption or model factory of its own.
	class ReverseEncryption : IEncryption
	{
		/// <summary>
		/// Encrypt puts "#" in front of the reversed text, and TryDecrypt undoes this only for text
		/// that starts with "#". For any other text it returns false.
		/// </summary>
		public string Encrypt(string sText) { return "#" + Reverse(sText); }

		public bool TryDecrypt(string sText, out string sDecrypted)
		{
			sDecrypted = sText.StartsWith("#") ? Reverse(sText.Substring(1)) : null;
			return sDecrypted != null;
		}

		static string Reverse(string s) { char[] v = s.ToCharArray(); Array.Reverse(v); return new string(v); }
	}

	class PlayerRow : RenrenorModelBase
	{
		public PlayerRow()
		{
			m_sTableName = "players";
			m_sPrimaryKey = "id";
			// Only "secret" goes through the encryption, and "id" and "name" are stored as given.
			m_lEncryptedFields = new List<string> { "secret" };
			SetEncryptionProvider(new ReverseEncryption());
		}
	}

	class Factory : IRenrenorModelFactory { }

	class Manager : RenrenorDataManagerBase { }

	static PlayerRow Row(string sId)
	{
		PlayerRow pRow = new PlayerRow();
		pRow.SetData("id", sId);
		pRow.SetData("name", "Bob");
		pRow.SetData("secret", "pw");
		return pRow;
	}

	[Fact]
	public void ModelReportsChangedFieldsUntilFlushAndEncryptsMarkedFields()
	{
		// "7" is stored as text, and the typed getters parse it. A field that is missing reads as
		// −1.
		PlayerRow pRow = Row("7");
		Assert.Equal(7, pRow.GetInt("id"));
		Assert.Equal(7L, pRow.GetLong("id"));
		Assert.Equal(-1, pRow.GetInt("missing"));
		// The stored dictionary holds the encrypted form, while GetString decrypts it back.
		Assert.Equal("#wp", pRow.ToDictonary()["secret"]);
		Assert.Equal("pw", pRow.GetString("secret"));
		Assert.Equal(new[] { "id", "name", "secret" }, pRow.GetFields(true));

		// FlushData clears the changed set, and LoadChangedFields picks up only the fields set
		// after the flush.
		pRow.FlushData();
		Assert.Empty(pRow.GetFields(true));
		pRow.SetData("name", "Al");
		pRow.LoadChangedFields();
		Assert.Equal(new[] { "name" }, pRow.GetFields(true));
	}

	[Fact]
	public void OrmBuildsStatementsWithPlaceholdersAndStoredValues()
	{
		string sQuery;
		ArrayList lParameters;
		PlayerRow pRow = Row("7");
		RenrenorOrmUtility.BuildUpdateQuery(pRow, pRow.GetFields(false), out sQuery, out lParameters);
		// The expected text, with its double space after "set", must match exactly. The key value
		// is added again as the last parameter, for the where clause.
		Assert.Equal("update players set  id = ?, name = ?, secret = ? where id=?", sQuery);
		Assert.Equal(new object[] { "7", "Bob", "#wp", "7" }, lParameters.ToArray());

		// A delete needs only the key, so the field list passed is null.
		RenrenorOrmUtility.BuildDeleteQuery(pRow, null, out sQuery, out lParameters);
		Assert.Equal("Delete from players where id=?", sQuery);
		Assert.Equal(new object[] { "7" }, lParameters.ToArray());

		// A new row leaves out its unset key; what the database gets loads back in plain form.
		pRow = Row("0");
		RenrenorOrmUtility.BuildInsertQuery(pRow, pRow.GetFields(false), out sQuery, out lParameters);
		// The key "0" is left out as unset, and the parameters keep "secret" encrypted.
		Assert.Equal("insert into players(name,secret) values(?,?)", sQuery);
		PlayerRow pLoaded = new PlayerRow();
		// Loading the stored values back decrypts the marked field, so the row reads "pw" again.
		pLoaded.Load(new Dictionary<string, string> { { "name", (string)lParameters[0] }, { "secret", (string)lParameters[1] } });
		Assert.Equal("pw", pLoaded.GetString("secret"));
	}

	[Fact]
	public void DataManagerOnInjectRefusesMissingFactoryOrEncryption()
	{
		Manager pManager = new Manager();
		// Injection fails until both the model factory and the encryption provider are set. It is
		// checked first with neither and then with only the factory.
		Assert.ThrowsAny<Exception>(() => pManager.OnInject());
		pManager.m_pModelFactory = new Factory();
		Assert.ThrowsAny<Exception>(() => pManager.OnInject());
		pManager.m_pEncryptionProvider = new ReverseEncryption();
		pManager.OnInject();
	}
}
