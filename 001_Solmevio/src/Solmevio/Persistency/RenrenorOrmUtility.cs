/*
 * Builds parameterized SQL text with ? placeholders for a model's insert, update or delete,
 * returning the query and its parameters in placeholder order. Table name, primary key and values
 * are read from the model itself.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

namespace Solmevio.Persistency
{	
	public class RenrenorOrmUtility
	{
		public RenrenorOrmUtility ()
		{
		}
		
		/// <summary>
		/// Example: fields [name, score] on table users with key id give "update users set  name =
		/// ?, score = ? where id=?" and parameters [name, score, id]. Field values come raw from
		/// ToDictonary, the key through GetString. An empty field list logs an error and leaves an
		/// empty query.
		/// </summary>
		public static void BuildUpdateQuery (IRenrenorModel pModel, List<string> lFields, out string sQuery, out ArrayList lParameters)
		{
			sQuery = string.Empty;
			lParameters = new ArrayList ();
			
			if (lFields.Count == 0)
			{
				Debug.LogError("There is no data loaded");
				return;
			}
			
			sQuery = "update " + pModel.GetTableName() + " set ";

			for (int i = 0; i < lFields.Count; ++i)
			{
				string sField = lFields[i];
				string sValue = pModel.ToDictonary()[sField];
	
				sQuery += " "+ sField +" = ?";
				
				if (i == lFields.Count - 1)
				{
					sQuery += " ";
				}
				else
				{
					sQuery += ",";
				}
				
				lParameters.Add (sValue);
			}
			
			sQuery += "where " + pModel.GetPrimaryKey() + "=?";
			lParameters.Add (pModel.GetString(pModel.GetPrimaryKey()));
		}
		
		public static void BuildInsertQuery (IRenrenorModel pModel, List<string> lFields, out string sQuery, out ArrayList lParameters)
		{
			sQuery = string.Empty;
			lParameters = new ArrayList ();
			
			if (lFields.Count == 0)
			{
				Debug.LogError("There is no data loaded");
				return;
			}
			
			sQuery = "insert into " + pModel.GetTableName() + "(";
			
			
			for (int i = 0; i < lFields.Count; ++i)
			{
				string sField = lFields[i];
				string sValue = pModel.ToDictonary()[sField];
				
				// don't insert null (will cause an sqlexception) fields to support default values
				if (sValue == null)
				{
					continue;
				}
				
				sQuery += sField;
				
				if (i == lFields.Count - 1)
				{
					sQuery += ")";
				}
				else
				{
					sQuery += ",";
				}
			}
			// Null values are skipped in both loops, so when the last field is skipped no ')' has
			// been written yet; the trailing comma is trimmed and ')' appended. Example: [id,
			// name, note] with note null gives "insert into t(id,name) values(?,?)" with
			// parameters for id and name.
			if (sQuery[sQuery.Length - 1] != ')')
			{
				sQuery = sQuery.TrimEnd(',') + ")";
			}
			sQuery += " values(";
			
			for (int i = 0; i < lFields.Count; ++i)
			{
				string sField = lFields[i];
				string sValue = pModel.ToDictonary()[sField];
				
				// don't insert null (will cause an sqlexception) fields to support default values
				if (sValue == null)
				{
					continue;
				}
				
				sQuery += "?";
				if (i == lFields.Count - 1)
				{
					sQuery += ")";
				}
				else
				{
					sQuery += ",";
				}
				
				lParameters.Add (sValue);
			}
			
			if (sQuery[sQuery.Length - 1] != ')')
			{
				sQuery = sQuery.TrimEnd(',') + ")";
			}
		}
		
		/// <summary>
		/// lFields is not used; the row is matched by primary key alone.
		/// </summary>
		public static void BuildDeleteQuery (IRenrenorModel pModel, List<string> lFields, out string sQuery, out ArrayList lParameters)
		{
			sQuery = "Delete from " + pModel.GetTableName() + " where " + pModel.GetPrimaryKey() + "=?";
			
			lParameters = new ArrayList ();
			lParameters.Add (pModel.GetString(pModel.GetPrimaryKey()));
		}
	}
}
