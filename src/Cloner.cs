using System;
using System.Collections.Generic;
using System.Reflection;

 
/// <summary>
/// Copies an object graph by reflection, field by field, including private fields. An object
/// reached twice, as through a back-reference, is copied once.
/// </summary>
public class Cloner{
 
    public Cloner() {
    }
     
    /// <summary>
    /// A null root throws; null values deeper in the graph stay null.
    /// </summary>
    public static T DeepCopy<T>(T obj) {
 
        if (obj == null)
            throw new ArgumentNullException("Object cannot be null");
 
        return (T)Process(obj, new Dictionary<object, object>(ReferenceEqualityComparer.Instance));
    }
 
    static object Process(object obj, Dictionary<object, object> copies) {
        if (obj == null)
            return null;
 
        Type type = obj.GetType();
 
 
        // Value types and strings are returned as they are, so struct fields are copied by value
        // and not walked into.
        if (type.IsValueType || type == typeof(string)) {
            return obj;
        }
        else if (copies.TryGetValue(obj, out object copy)) {
            return copy;
        }
        else if (type.IsArray) {
            Type elementType = type.GetElementType();
            var array = obj as Array;
            Array copied = Array.CreateInstance(elementType, array.Length);
            copies[obj] = copied;
 
            for (int i = 0; i < array.Length; i++) {
                copied.SetValue(Process(array.GetValue(i), copies), i);
            }
 
            // Each element is copied through Process, so the new array holds deep copies of its
            // elements.
            return Convert.ChangeType(copied, obj.GetType());
        }
        else if (type.IsClass) {
 
            // Needs a public parameterless constructor; a type without one makes CreateInstance
            // throw.
            object toret = Activator.CreateInstance(obj.GetType());
            copies[obj] = toret;
 
            // The fields of the runtime type and of each base type, their private ones included, are
            // walked, and properties are set only through their backing fields.
            for (Type declaring = type; declaring != null; declaring = declaring.BaseType) {
                FieldInfo[] fields = declaring.GetFields(BindingFlags.Public | BindingFlags.NonPublic | 
                                              BindingFlags.Instance | BindingFlags.DeclaredOnly);
                foreach (FieldInfo field in fields) {
                    object fieldValue = field.GetValue(obj);
 
                    field.SetValue(toret, Process(fieldValue, copies));
                }
            }
 
            return toret;
        }
        else
            throw new ArgumentException("Unknown type");
    }
}
