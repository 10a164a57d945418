/*
 * Deep-copies an object graph through reflection. It starts from a MemberwiseClone shallow copy,
 * then replaces each reference-typed field, array element and collection entry with its own copy.
 * Copy creates a visited map from original to clone for each call, and InternalCopy, CopyFields
 * and RecursiveCopyBaseTypePrivateFields all share it, so an object reached twice maps to one
 * clone and cycles end at the existing clone. Strings, primitives and enums are reused, delegates
 * become null, and five model types matched by simple name are shared with the original. The
 * static counter deep only sets the indentation of the console trace; with setNewId, copied
 * objects whose Id is declared on BaseModelObject get a newly generated value.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using ParatiePlusModel.Model;

namespace System
{
    public static class ObjectExtensions
    {
        /// <summary>
        /// Nesting depth of the copy in progress, shared by every call in the process. It starts at
        /// -1 so the first InternalCopy entry raises it to 0 and the root's trace line has no
        /// indent; every call site pairs InternalCopy with a deep-- so the value is back at -1
        /// after each top-level Copy.
        /// </summary>
        private static int deep = -1;
        /// <summary>
        /// Returns one space per level of deep, e.g. deep = 2 gives two spaces; at 0 or at the
        /// resting value -1 the loop never runs and the result is empty.
        /// </summary>
        public static string prefix()
        {
            string str = "";
            for (int i = 0; i < deep; i++)
            {
                str += " ";
            }
            return str;
        }

        /// <summary>
        /// Cached handle to the protected object.MemberwiseClone, invoked by reflection to get a
        /// shallow copy of any instance, including arrays and boxed structs, without needing a copy
        /// constructor.
        /// </summary>
        private static readonly MethodInfo CloneMethod = typeof(object).GetMethod("MemberwiseClone", BindingFlags.NonPublic | BindingFlags.Instance);

        /// <summary>
        /// Marks string and the built-in primitive value types (int, double, bool, char and so on)
        /// as needing no copy: string is immutable and the others are already copied by
        /// MemberwiseClone. Enums, decimal, DateTime and other structs return false, so callers
        /// test enums separately and structs go through the cloning path as boxed objects.
        /// </summary>
        public static bool IsPrimitive(this Type type)
        {
            if (type == typeof(string)) return true;
            return (type.IsValueType & type.IsPrimitive);
        }
        /// <summary>
        /// Each call starts a fresh visited map, so sharing is preserved only within one copy. The
        /// deep-- undoes the increment InternalCopy made on entry.
        /// </summary>
        public static object Copy(this object originalObject, bool setNewId)
        {
            var oo = InternalCopy(originalObject, new Dictionary<object, object>(new ReferenceEqualityComparer()), setNewId);
            deep--;
            return oo;
        }
        /// <summary>
        /// Returns the copy of one object. Every entry raises deep, including the early returns,
        /// which is why every caller lowers it afterwards. For an object not yet visited the steps
        /// run in this order: shallow clone, array elements or collection contents, new Id,
        /// registration in visited, then the field-by-field copy.
        /// </summary>
        private static object InternalCopy(object originalObject, IDictionary<object, object> visited, bool setNewId)
        {
            deep++;
            if (originalObject == null) return null;
            var typeToReflect = originalObject.GetType();
            if (IsPrimitive(typeToReflect)) return originalObject;
            if (typeToReflect.IsEnum) return originalObject;
            // An object met before returns its recorded clone, which keeps shared references
            // shared and ends cycles; the recorded clone must also have the same runtime type as
            // the original.
            if (visited.ContainsKey(originalObject) && originalObject.GetType() == visited[originalObject].GetType()) return visited[originalObject];
            // Delegate values such as event handlers come back as null, so the copy holds no
            // handlers from the original graph.
            if (typeof(Delegate).IsAssignableFrom(typeToReflect)) return null;
            Console.WriteLine(prefix() + originalObject.ToString());
            bool isArrayList = false;
            object cloneObject;
            // Instances of these types, matched by simple name in any namespace, are not copied:
            // the original itself is recorded as its clone, so the copied graph refers to the same
            // objects and their fields are not walked.
            if (typeToReflect.Name == "Stratigraphy" || typeToReflect.Name == "SoilLayer" || typeToReflect.Name == "AnalysisSoilLayer" || typeToReflect.Name == "GeneralSection" || typeToReflect.Name == "TieBackSection")
            {

                cloneObject = originalObject;
                visited.Add(originalObject, cloneObject);
                Console.WriteLine(prefix()+"original <" + originalObject.GetHashCode() + "> cloned <" + cloneObject.GetHashCode() + ">");
                return cloneObject;
            }
            var original_hashcode = originalObject.GetHashCode();
            // Shallow copy: value fields are already correct in cloneObject, and reference fields
            // still point into the original graph until the steps below replace them.
            cloneObject = CloneMethod.Invoke(originalObject, null);
            if (typeToReflect.IsArray)
            {
                // Arrays of primitives or strings are complete after the shallow copy. For any
                // other element type each slot is replaced with its copy; enum elements come back
                // unchanged and null slots stay null.
                if (!IsPrimitive(typeToReflect.GetElementType()))
                {
                    Array clonedArray = (Array)cloneObject;
                    for (int i = 0; i < clonedArray.Length; i++)
                    {
                        var clone_item = InternalCopy(clonedArray.GetValue(i), visited, setNewId);
                        deep--;
                        clonedArray.SetValue(clone_item, i);
                    }
                }
            }
            else
            {
                if(originalObject != null) 
                    if(originalObject.GetType().Name == "Dictionary`2" || originalObject.GetType().Name == "List`1")
                    {
                        // Non-empty Dictionary and List instances are rebuilt through Add into a
                        // fresh instance instead of being patched field by field. The flag stops
                        // CopyFields from walking their internal fields afterwards. An empty
                        // collection is replaced by a new empty instance.
                        isArrayList = true;
                        var srcType = originalObject.GetType();
                        int count = 0;
                        var countProperty = srcType.GetProperty("Count");
                        if (countProperty != null)
                        {
                            count = (int) countProperty.GetValue(originalObject, null);
                        }
                        if (count > 0)
                        {
                            // Activator needs a public parameterless constructor. copy is dynamic
                            // so Add binds at run time to Dictionary.Add(key, value) or
                            // List.Add(item) of the actual generic type.
                            dynamic copy = Activator.CreateInstance(srcType);

                            object src = originalObject;

                            if (srcType.Name == "Dictionary`2")
                            {
                                bool isFirstLoop = true;
                                bool isPrimitiveKey = false;
                                bool isPrimitiveValue = false;
                                bool isValueChecked = false;
                                // Enumerating a Dictionary yields boxed KeyValuePair structs, so
                                // Key and Value are read by reflection on each item.
                                foreach (object item in ((System.Collections.IEnumerable) src))
                                {
                                    if (isFirstLoop)
                                    {
                                        isFirstLoop = false;
                                        // The first pair decides for every key, and the first
                                        // non-null value for every value. Primitive, string and
                                        // enum keys or values are reused as they are, while
                                        // everything else is deep-copied through the visited map.
                                        if (IsPrimitive(item.GetType().GetProperty("Key").GetValue(item).GetType()) || item.GetType().GetProperty("Key").GetValue(item).GetType().BaseType.Name == "Enum")
                                        {
                                            isPrimitiveKey = true;
                                        }
                                    }
                                    if (!isValueChecked && item.GetType().GetProperty("Value").GetValue(item) != null)
                                    {
                                        isValueChecked = true;
                                        if (IsPrimitive(item.GetType().GetProperty("Value").GetValue(item).GetType()) || item.GetType().GetProperty("Value").GetValue(item).GetType().BaseType.Name == "Enum")
                                        {
                                            isPrimitiveValue = true;
                                        }
                                    }

                                    object key;
                                    if (isPrimitiveKey)
                                    {
                                        key = item.GetType().GetProperty("Key").GetValue(item);
                                    }
                                    else
                                    {
                                        var key_original = item.GetType().GetProperty("Key").GetValue(item);
                                        // InternalCopy's return value is not used here; the copy
                                        // is read back from visited, where InternalCopy registered
                                        // it. A key already in visited reuses that copy, so a key
                                        // object also referenced elsewhere in the graph maps to
                                        // the same clone.
                                        if (!visited.ContainsKey(key_original))
                                        {
                                            Console.WriteLine(prefix()+"pair.Key HashCode = " + key_original.GetHashCode());
                                            InternalCopy(key_original, visited, setNewId);
                                            deep--;
                                        }
                                        key = visited[key_original];
                                    }
                                    object val;
                                    if (isPrimitiveValue)
                                    {
                                        val = item.GetType().GetProperty("Value").GetValue(item);
                                    }
                                    else
                                    {
                                        var val_original = item.GetType().GetProperty("Value").GetValue(item);
                                        // A null value is passed through without a lookup. Nulls
                                        // seen before the first non-null value leave
                                        // isPrimitiveValue false, and this branch passes them on
                                        // as null too.
                                        if (val_original != null && !visited.ContainsKey(val_original))
                                        {
                                            Console.WriteLine(prefix()+"pair.Value HashCode = " + val_original.GetHashCode());
                                            InternalCopy(val_original, visited, setNewId);
                                            deep--;
                                        }
                                        val = val_original == null ? null : visited[val_original];
                                    }
                                    copy.Add(key, val);
                                }
                            }
                            else
                            {
                                bool isFirstLoop = true;
                                bool isPrimitiveValue = false;
                                foreach (var item in ((System.Collections.IEnumerable)src))
                                {
                                    // Null items do not decide the mode; they are added as null in
                                    // either branch.
                                    if (isFirstLoop && item != null)
                                    {
                                        isFirstLoop = false;
                                        // The first non-null element decides for the whole list whether
                                        // items are added as they are or deep-copied.
                                        if (IsPrimitive(item.GetType()) || item.GetType().BaseType.Name == "Enum")
                                        {
                                            isPrimitiveValue = true;
                                        }
                                    }
                                    if (isPrimitiveValue)
                                    {
                                        copy.Add(item);
                                    }
                                    else
                                    {
                                        if (item != null && !visited.ContainsKey(item))
                                        {
                                            Console.WriteLine(prefix()+"item HashCode = " + item.GetHashCode());
                                            InternalCopy(item, visited, setNewId);
                                            deep--;
                                        }
                                        copy.Add(item == null ? null : visited[item]);
                                    }
                                }
                            }

                            // The rebuilt collection replaces the MemberwiseClone result, which
                            // still shared its internal storage with the original.
                            cloneObject = copy;
                        }
                        else
                        {
                            cloneObject = Activator.CreateInstance(srcType);
                        }
                    }
                // Runs only for objects that are not arrays. The Id property must be declared on a
                // type named BaseModelObject and is written through its public set accessor, so
                // the copy gets a value from GuidGenerator while the original keeps its own.
                if (cloneObject != null && setNewId)
                {
                    var id_field = typeToReflect.GetProperty("Id");
                    if (id_field != null && id_field.DeclaringType.Name == "BaseModelObject")
                    {
                        id_field.GetSetMethod().Invoke(cloneObject, new object[1] { GuidGenerator.GenerateNewGuid() });
                    }
                }
            }
            // Registration comes before the field walk so that a field chain leading back to this
            // object finds the clone instead of starting a second copy. For a List or Dictionary
            // the contents were copied above, so its elements are processed before the collection
            // itself is recorded.
            visited.Add(originalObject, cloneObject);
            Console.WriteLine(prefix()+"original <" + original_hashcode + "> cloned <" + cloneObject.GetHashCode() + ">");
            if(!isArrayList)
            {
                // GetFields with Instance returns this type's fields of any visibility plus
                // inherited public and protected ones, but not private fields declared on base
                // classes; the next call covers those.
                CopyFields(originalObject, visited, cloneObject, typeToReflect, setNewId, BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Public | BindingFlags.FlattenHierarchy);
                RecursiveCopyBaseTypePrivateFields(originalObject, visited, cloneObject, typeToReflect, setNewId);
            }
            return cloneObject;
        }
        /// <summary>
        /// Recurses to the root of the hierarchy first, then copies the private fields declared on
        /// each base type on the way back down. For C : B : A it reaches object, then handles A,
        /// then B; C's own private fields were covered by the first CopyFields call. The IsPrivate
        /// filter stops inherited non-private fields, already copied, from being processed again.
        /// </summary>
        private static void RecursiveCopyBaseTypePrivateFields(object originalObject, IDictionary<object, object> visited, object cloneObject, Type typeToReflect, bool setNewId)
        {
            if (typeToReflect.BaseType != null)
            {
                RecursiveCopyBaseTypePrivateFields(originalObject, visited, cloneObject, typeToReflect.BaseType, setNewId);
                CopyFields(originalObject, visited, cloneObject, typeToReflect.BaseType, setNewId, BindingFlags.NonPublic | BindingFlags.Instance, info => info.IsPrivate);
            }
        }
        /// <summary>
        /// Replaces each non-primitive field of cloneObject, as returned by GetFields(bindingFlags)
        /// on typeToReflect and accepted by filter, with a copy of the original's value. Both
        /// objects must be instances of typeToReflect or a type derived from it.
        /// </summary>
        private static void CopyFields(object originalObject, IDictionary<object, object> visited, object cloneObject, Type typeToReflect, bool setNewId, BindingFlags bindingFlags = BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Public |
                                                                                                                               BindingFlags.FlattenHierarchy, Func<FieldInfo, bool> filter = null)
        {
            foreach (FieldInfo fieldInfo in typeToReflect.GetFields(bindingFlags))
            {
                if (filter != null && filter(fieldInfo) == false) continue;
                // Primitive and string fields were already copied by MemberwiseClone. Null fields
                // are skipped because the shallow copy already holds null there.
                if (IsPrimitive(fieldInfo.FieldType)) continue;
                var originalFieldValue = fieldInfo.GetValue(originalObject);
                if (originalFieldValue != null)
                {
                    // The check uses the declared field type name, but the new instance is created
                    // from the value's runtime type. An empty collection field gets a new empty
                    // instance.
                    if (fieldInfo.FieldType.Name == "Dictionary`2" || fieldInfo.FieldType.Name == "List`1")
                    {
                        int count = 0;
                        // Count is looked up on the declared field type, which has it because the
                        // name check matched List or Dictionary.
                        var countProperty = fieldInfo.FieldType.GetProperty("Count");
                        if (countProperty != null)
                        {
                            count = (int)countProperty.GetValue(originalFieldValue, null);
                        }
                        if (count > 0)
                        {
                            dynamic copy = Activator.CreateInstance(originalFieldValue.GetType());

                            object src = originalFieldValue;

                            if (fieldInfo.FieldType.Name == "Dictionary`2")
                            {
                                bool isFirstLoop = true;
                                bool isPrimitiveKey = false;
                                bool isPrimitiveValue = false;
                                bool isValueChecked = false;
                                // Same pair handling as in InternalCopy: the first key and the
                                // first non-null value choose between reuse and deep copy for the
                                // whole dictionary.
                                foreach (object item in ((System.Collections.IEnumerable)src))
                                {
                                    if (isFirstLoop)
                                    {
                                        isFirstLoop = false;
                                        if (IsPrimitive(item.GetType().GetProperty("Key").GetValue(item).GetType()) || item.GetType().GetProperty("Key").GetValue(item).GetType().BaseType.Name == "Enum")
                                        {
                                            isPrimitiveKey = true;
                                        }
                                    }
                                    if (!isValueChecked && item.GetType().GetProperty("Value").GetValue(item) != null)
                                    {
                                        isValueChecked = true;
                                        if (IsPrimitive(item.GetType().GetProperty("Value").GetValue(item).GetType()) || item.GetType().GetProperty("Value").GetValue(item).GetType().BaseType.Name == "Enum")
                                        {
                                            isPrimitiveValue = true;
                                        }
                                    }

                                    object key;
                                    if (isPrimitiveKey)
                                    {
                                        key = item.GetType().GetProperty("Key").GetValue(item);
                                    }
                                    else
                                    {
                                        var key_original = item.GetType().GetProperty("Key").GetValue(item);
                                        if (!visited.ContainsKey(key_original))
                                        {
                                            Console.WriteLine(prefix()+"pair.Key HashCode = " + key_original.GetHashCode());
                                            InternalCopy(key_original, visited, setNewId);
                                            deep--;
                                        }
                                        key = visited[key_original];
                                    }
                                    object val;
                                    if (isPrimitiveValue)
                                    {
                                        val = item.GetType().GetProperty("Value").GetValue(item);
                                    }
                                    else
                                    {
                                        var val_original = item.GetType().GetProperty("Value").GetValue(item);
                                        if (val_original != null && !visited.ContainsKey(val_original))
                                        {
                                            Console.WriteLine(prefix()+"pair.Value HashCode = " + val_original.GetHashCode());
                                            InternalCopy(val_original, visited, setNewId);
                                            deep--;
                                        }
                                        val = val_original == null ? null : visited[val_original];
                                    }
                                    copy.Add(key, val);
                                }
                            }
                            else
                            {
                                bool isFirstLoop = true;
                                bool isPrimitiveValue = false;
                                foreach (var item in ((System.Collections.IEnumerable)src))
                                {
                                    if (isFirstLoop && item != null)
                                    {
                                        isFirstLoop = false;
                                        if (IsPrimitive(item.GetType()) || item.GetType().BaseType.Name == "Enum")
                                        {
                                            isPrimitiveValue = true;
                                        }
                                    }
                                    if (isPrimitiveValue)
                                    {
                                        copy.Add(item);
                                    }
                                    else
                                    {
                                        if (item != null && !visited.ContainsKey(item))
                                        {
                                            Console.WriteLine(prefix()+"item HashCode = " + item.GetHashCode());
                                            InternalCopy(item, visited, setNewId);
                                            deep--;
                                        }
                                        copy.Add(item == null ? null : visited[item]);
                                    }
                                }
                            }

                            // The rebuilt collection is assigned directly and is not recorded in
                            // visited, so two fields that share one List or Dictionary in the
                            // original each receive a separate copy.
                            fieldInfo.SetValue(cloneObject, copy);
                        }
                        else
                        {
                            fieldInfo.SetValue(cloneObject, Activator.CreateInstance(originalFieldValue.GetType()));
                        }
                    }
                    else
                    {
                        // Any other field, including one declared as an interface or base type
                        // that holds a List or Dictionary, goes through InternalCopy, which picks
                        // its path by the value's runtime type and reuses a clone already in
                        // visited.
                        var value = InternalCopy(originalFieldValue, visited, setNewId);
                        deep--;
                        fieldInfo.SetValue(cloneObject, value);
                    }
                }
            }
        }

        /// <summary>
        /// Typed form with setNewId defaulting to false. Casting the result back to T holds because
        /// every path returns an object of the original's runtime type, the original itself, or
        /// null.
        /// </summary>
        public static T Copy<T>(this T original, bool setNewId = false)
        {
            // The cast to Object selects the non-generic overload; passing original as T would
            // bind to this generic method again and recurse without end.
            return (T)Copy((Object)original, setNewId);
        }
    }
}
