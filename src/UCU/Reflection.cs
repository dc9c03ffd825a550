using UnityEngine;
using System.Reflection;
using static UnityEngine.GraphicsBuffer;
using HarmonyLib;
using static Landfall.TABS.UnitEditor.UnitEditorManager;
using UnityEngine.UI;
using Landfall.TABS.UnitEditor;
using Landfall.TABS;

namespace UCU
{
    public static class Reflection
    {
        public static object CallMethod(this object o, string methodName, params object[] args)
        {
            var mi = o.GetType().GetMethod(methodName, (BindingFlags)(-1));
            if (mi != null)
            {
                return mi.Invoke(o, args);
            }
            Debug.Log("Call Method " + methodName + " nulled");
            return null;
        }
        /// <summary>
        /// Reads a field found on the static type T, not the runtime type, so private fields of a
        /// subclass are missed. If the field is not found, the read inside try logs the message
        /// and null is returned.
        /// </summary>
        public static object GetField<T>(this T instance, string fieldName, BindingFlags flags = (BindingFlags)(-1))
        {
            var field = typeof(T).GetField(fieldName, flags);
            try
            {
                field.GetValue(instance);
            }
            catch
            {
                Debug.Log("(GetField) Failed to get field '" + fieldName + "' for object '" + typeof(T).ToString() + "'. Try using manual BindingFlags.");
                return null;
            }

            return field.GetValue(instance);
        }
        /// <summary>
        /// Writes a field found on the static type T. Failures are logged and not thrown, so the
        /// caller cannot tell if the write took effect.
        /// </summary>
        public static void SetField<T>(this T instance, string fieldName, object newValue, BindingFlags flags = (BindingFlags)(-1))
        {
            var field = typeof(T).GetField(fieldName, flags);
            Debug.Log(field);
            try
            {
                field.SetValue(instance, newValue);
            }
            catch
            {
                Debug.Log("(SetField) Failed to set field '" + fieldName + "' for object '" + typeof(T).ToString() + "'. Try using manual BindingFlags.");
            }
        }
    }
}
