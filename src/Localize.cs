using System;
using System.Linq.Expressions;
using System.Reflection;

/// <summary>
/// Gives the text of a Messages key. The instance exists before any scene object wakes.
/// </summary>
public class Localize
{
    public static readonly Localize Instance = new Localize();

    /// <summary>
    /// () => Messages.paused gives "paused".
    /// </summary>
    public static string GetMemberName<T>(Expression<Func<T>> member)
    {
        return ((MemberExpression)member.Body).Member.Name;
    }

    /// <summary>
    /// A key with no text, such as an object name, is returned as it is.
    /// </summary>
    public string GetTextValue(string key)
    {
        FieldInfo field = typeof(Messages).GetField(key, BindingFlags.Public | BindingFlags.Static);
        return (field != null) ? (string)field.GetValue(null) : key;
    }
}
