/*
 * Reflection helpers: creating an object by its type's full name from the executing assembly,
 * cached once in the static constructor, and parsing enum names with a success flag.
 */
using System;
using System.Reflection;
using UnityEngine;

public static class ReflectionUtils
{
    static ReflectionUtils()
    {
        _executingAssembly = System.Reflection.Assembly.GetExecutingAssembly();
    }

    public static T CreateInstance<T>(Type type = null)
    {
        type = type ?? typeof(T);

        return (T)_executingAssembly.CreateInstance(type.FullName);
    }

    public static string lastError { get; private set; }

    public static bool ParseEnum<T>(string enumStr, out T result)
    {
        result = default(T);

        // An empty or null string counts as success and leaves result at default(T).
        if (string.IsNullOrEmpty(enumStr))
        {
            return true;
        }

        Type eunmType = typeof(T);

        object convert;
        if (ParseEnum(enumStr, eunmType, out convert))
        {
            result = (T)convert;
            return true;
        }

        return false;
    }

    public static bool ParseEnum(string enumStr, Type enumType, out object result)
    {
        result = null;

        // IsDefined matches the name exactly, so the ignore-case flag given to Parse never changes
        // the outcome, and numeric strings fail here.
        if (!string.IsNullOrEmpty(enumStr)
            && enumType.IsSubclassOf(typeof(System.Enum))
            && System.Enum.IsDefined(enumType, enumStr))
        {
            result = System.Enum.Parse(enumType, enumStr, true);
            return true;
        }

        return false;
    }

    static System.Reflection.Assembly _executingAssembly;
}
