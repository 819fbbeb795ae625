using System;
using System.Reflection;

 
/// <summary>
/// Copies an object graph by reflection, field by field, including private fields.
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
 
        return (T)Process(obj);
    }
 
    static object Process(object obj) {
        if (obj == null)
            return null;
 
        Type type = obj.GetType();
 
 
        // Value types and strings are returned as they are, so struct fields are copied by value
        // and not walked into.
        if (type.IsValueType || type == typeof(string)) {
            return obj;
        }
        else if (type.IsArray) {
            Type elementType = type.GetElementType();
            var array = obj as Array;
            Array copied = Array.CreateInstance(elementType, array.Length);
 
            for (int i = 0; i < array.Length; i++) {
                copied.SetValue(Process(array.GetValue(i)), i);
            }
 
            // Each element is copied through Process, so the new array holds deep copies of its
            // elements.
            return Convert.ChangeType(copied, obj.GetType());
        }
        else if (type.IsClass) {
 
            // Needs a public parameterless constructor; a type without one makes CreateInstance
            // throw.
            object toret = Activator.CreateInstance(obj.GetType());
 
            // Only fields declared on or visible to the runtime type are walked, and properties
            // are set only through their backing fields.
            FieldInfo[] fields = type.GetFields(BindingFlags.Public | BindingFlags.NonPublic | 
                                          BindingFlags.Instance);
            foreach (FieldInfo field in fields) {
                object fieldValue = field.GetValue(obj);
 
                field.SetValue(toret, Process(fieldValue));
            }
 
            return toret;
        }
        else
            throw new ArgumentException("Unknown type");
    }
}
