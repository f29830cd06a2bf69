/*
 * Reflection helpers that reach members by name through Harmony's AccessTools on the object's
 * runtime type. This includes non-public members the game does not expose.
 */
using HarmonyLib;

namespace LorriTia
{
    public static class Object_Extensions
    {
        public static void InvokePrivateMethod(this object obj, string methodName, params object[] pars)
        {
            // Looks up by name only, on obj.GetType(), so a null obj fails before any lookup.
            AccessTools.Method(obj.GetType(), methodName).Invoke(obj, pars);
        }

        public static T InvokePrivateMethod<T>(this object obj, string methodName, params object[] pars)
        {
            // The return value is cast to T, and a mismatched type throws InvalidCastException.
            return (T) AccessTools.Method(obj.GetType(), methodName).Invoke(obj, pars);
        }

        public static void SetFieldValue<T>(this object obj, string fieldName, T value)
        {
            AccessTools.Field(obj.GetType(), fieldName).SetValue(obj, value);
        }

        public static void SetPropertyValue<T>(this object obj, string propertyName, T value)
        {
            // The empty array is the index argument list, so only non-indexed properties fit.
            AccessTools.Property(obj.GetType(), propertyName).SetValue(obj, value, new object[] { });
        }

        public static T GetFieldValue<T>(this object obj, string fieldName)
        {
            return (T) AccessTools.Field(obj.GetType(), fieldName).GetValue(obj);
        }

        public static T GetPropertyValue<T>(this object obj, string propertyName)
        {
            return (T) AccessTools.Property(obj.GetType(), propertyName).GetValue(obj, new object[] { });
        }
    }
}
