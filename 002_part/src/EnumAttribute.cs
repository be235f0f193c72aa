/*
 * Tags enum members with a title and an optional description, and reads them back through
 * extension methods that find the member by the value's name and take its first EnumAttribute.
 */
using System;
using System.Reflection;

[AttributeUsage(AttributeTargets.Field, AllowMultiple = true, Inherited = true)]
public class EnumAttribute : System.Attribute
{
    public string Title;
    public string Description;

    public EnumAttribute(string sTitle)
    {
        Title = sTitle;
    }

    public EnumAttribute(string sTitle, string sDescription)
    {
        Title = sTitle;
        Description = sDescription;
    }
}

public static class EnumAttributeHelper
{
    /// <summary>
    /// Looks up the member named by enumVal.ToString() and returns its first T attribute, or null;
    /// a value with no single named member, such as a bare number, finds no member and also gives
    /// null.
    /// </summary>
    public static T GetAttributeOfType<T>(this Enum enumVal) where T : System.Attribute
    {
        Type type = enumVal.GetType();
        MemberInfo[] memInfo = type.GetMember(enumVal.ToString());
        if (memInfo != null && memInfo.Length > 0)
        {
            object[] attrs = memInfo[0].GetCustomAttributes(typeof(T), false);
            return attrs.Length > 0 ? (T)attrs[0] : null;
        }
        return null;
    }

    public static string GetTitle(this Enum enumVal)
    {
        EnumAttribute attr = GetAttributeOfType<EnumAttribute>(enumVal);
        if (attr != null)
        {
            return attr.Title;
        }
        return string.Empty;
    }

    public static string GetDescription(this Enum enumVal)
    {
        EnumAttribute attr = GetAttributeOfType<EnumAttribute>(enumVal);
        if (attr != null)
        {
            // Null when the attribute was built with the title-only constructor; string.Empty only
            // when there is no attribute.
            return attr.Description;
        }
        return string.Empty;
    }
}
