using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;

namespace Solmevio
{
	/// <summary>
	/// Evaluates the short scripts that designers write into buttons, scroll views and server
	/// notifications: a literal ("text", 12, 1.5, true, null), or a path of static and then instance
	/// members from a type, whose methods take literal arguments, such as
	/// <c>UnityEngine.PlayerPrefs.SetInt("key", 3)</c> or <c>AudioList.CLICK</c>. Several statements
	/// are split by ';' and the value of the last is returned.
	/// </summary>
	public static class RenrenorEval
	{
		public enum EVAL_OPTIONS
		{
			NONE,
			/// <summary>Evaluated on the next frame instead of at once.</summary>
			ASYNC,
		}

		private static readonly Dictionary<string, Type> s_dTypes = new Dictionary<string, Type>();

		public static object Eval(string sScript)
		{
			return Eval(sScript, EVAL_OPTIONS.NONE);
		}

		public static object Eval(string sScript, EVAL_OPTIONS eOptions)
		{
			if (eOptions == EVAL_OPTIONS.ASYNC)
			{
				Solmevio.Utils.Scheduler.Execute(() => { Eval(sScript, EVAL_OPTIONS.NONE); }, null);
				return null;
			}
			object pResult = null;
			foreach (string sStatement in Split(sScript, ';'))
			{
				if (sStatement.Length > 0)
				{
					pResult = EvalExpression(sStatement);
				}
			}
			return pResult;
		}

		private static object EvalExpression(string sText)
		{
			object pLiteral;
			if (TryLiteral(sText, out pLiteral))
			{
				return pLiteral;
			}
			List<string> lParts = Split(sText, '.');
			Type pType = null;
			int iPart = 0;
			for (int i = 1; i <= lParts.Count && pType == null; ++i)
			{
				pType = FindType(string.Join(".", lParts.Take(i)));
				iPart = i;
			}
			if (pType == null)
			{
				throw new ArgumentException("[RenrenorEval] No type in: " + sText);
			}
			object pTarget = null;
			for (; iPart < lParts.Count; ++iPart)
			{
				pTarget = EvalMember(pType, pTarget, lParts[iPart]);
				pType = pTarget != null ? pTarget.GetType() : null;
				if (pType == null && iPart < lParts.Count - 1)
				{
					throw new NullReferenceException("[RenrenorEval] Null at " + lParts[iPart] + " in: " + sText);
				}
			}
			return pTarget;
		}

		private static object EvalMember(Type pType, object pTarget, string sMember)
		{
			BindingFlags eFlags = BindingFlags.Public | (pTarget == null ? BindingFlags.Static : BindingFlags.Instance);
			int iOpen = sMember.IndexOf('(');
			if (iOpen < 0)
			{
				PropertyInfo pProperty = pType.GetProperty(sMember, eFlags);
				if (pProperty != null)
				{
					return pProperty.GetValue(pTarget, null);
				}
				FieldInfo pField = pType.GetField(sMember, eFlags);
				if (pField != null)
				{
					return pField.GetValue(pTarget);
				}
				throw new MissingMemberException(pType.Name, sMember);
			}
			string sName = sMember.Substring(0, iOpen).Trim();
			string sArgs = sMember.Substring(iOpen + 1, sMember.LastIndexOf(')') - iOpen - 1);
			object[] vArgs = Split(sArgs, ',').Where(s => s.Length > 0).Select(s => EvalExpression(s)).ToArray();
			foreach (MethodInfo pMethod in pType.GetMethods(eFlags).Where(m => m.Name == sName && !m.IsGenericMethodDefinition))
			{
				ParameterInfo[] vParams = pMethod.GetParameters();
				if (vParams.Length != vArgs.Length)
				{
					continue;
				}
				object[] vConverted = new object[vArgs.Length];
				bool bFits = true;
				for (int i = 0; i < vArgs.Length && bFits; ++i)
				{
					bFits = TryConvert(vArgs[i], vParams[i].ParameterType, out vConverted[i]);
				}
				if (bFits)
				{
					return pMethod.Invoke(pTarget, vConverted);
				}
			}
			throw new MissingMethodException(pType.Name, sName);
		}

		private static bool TryConvert(object pValue, Type pType, out object pResult)
		{
			pResult = pValue;
			if (pValue == null)
			{
				return !pType.IsValueType;
			}
			if (pType.IsInstanceOfType(pValue))
			{
				return true;
			}
			if (pType.IsEnum && pValue is string)
			{
				return Enum.TryParse(pType, (string)pValue, out pResult);
			}
			if (pValue is IConvertible && typeof(IConvertible).IsAssignableFrom(pType) && pType != typeof(string))
			{
				pResult = Convert.ChangeType(pValue, pType, CultureInfo.InvariantCulture);
				return true;
			}
			return false;
		}

		private static bool TryLiteral(string sText, out object pValue)
		{
			pValue = null;
			if (sText.Length >= 2 && (sText[0] == '"' || sText[0] == '\'') && sText[sText.Length - 1] == sText[0])
			{
				pValue = sText.Substring(1, sText.Length - 2);
				return true;
			}
			if (sText == "null")
			{
				return true;
			}
			bool bValue;
			int iValue;
			float fValue;
			if (bool.TryParse(sText, out bValue))
			{
				pValue = bValue;
			}
			else if (int.TryParse(sText, NumberStyles.Integer, CultureInfo.InvariantCulture, out iValue))
			{
				pValue = iValue;
			}
			else if (float.TryParse(sText.TrimEnd('f'), NumberStyles.Float, CultureInfo.InvariantCulture, out fValue))
			{
				pValue = fValue;
			}
			return pValue != null;
		}

		private static Type FindType(string sName)
		{
			Type pType;
			if (!s_dTypes.TryGetValue(sName, out pType))
			{
				foreach (Assembly pAssembly in AppDomain.CurrentDomain.GetAssemblies())
				{
					pType = pAssembly.GetType(sName);
					if (pType == null && sName.IndexOf('.') < 0)
					{
						pType = pAssembly.GetType("Solmevio." + sName);
					}
					if (pType != null)
					{
						break;
					}
				}
				s_dTypes[sName] = pType;
			}
			return pType;
		}

		/// <summary>
		/// Splits on the separator where it stands outside quotes and brackets, trimming each piece.
		/// </summary>
		private static List<string> Split(string sText, char cSeparator)
		{
			List<string> lParts = new List<string>();
			int iDepth = 0;
			char cQuote = '\0';
			int iStart = 0;
			for (int i = 0; i < sText.Length; ++i)
			{
				char c = sText[i];
				if (cQuote != '\0')
				{
					if (c == cQuote)
					{
						cQuote = '\0';
					}
				}
				else if (c == '"' || c == '\'')
				{
					cQuote = c;
				}
				else if (c == '(')
				{
					++iDepth;
				}
				else if (c == ')')
				{
					--iDepth;
				}
				else if (c == cSeparator && iDepth == 0)
				{
					lParts.Add(sText.Substring(iStart, i - iStart).Trim());
					iStart = i + 1;
				}
			}
			lParts.Add(sText.Substring(iStart).Trim());
			return lParts;
		}
	}
}
