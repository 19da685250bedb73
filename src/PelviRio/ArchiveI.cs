/*
 * Fills an object from a JSON object. The object's Serialize calls one DoSomething overload for
 * each named field, and that overload looks the key up in the wrapped JsonObject and writes the
 * converted value through the ref or into the list. The number overloads pass the current value to
 * ToNumber as the fallback, so a missing key, a JSON null or a bad value leaves the field as it
 * was. The list overloads replace a list's contents only when the key holds an array. Each nested
 * object and each list item gets a new ArchiveI over its own sub-object, which reads it the same
 * way.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using CodeStage.AntiCheat.ObscuredTypes;
using SimpleJson;

namespace PelviRio
{
    /// <summary>
    /// Reading archive: fills an object from a JSON object through its Serialize(IArchive).
    /// A key that is absent (or null) leaves the variable as it was; a value of the wrong kind is logged and skipped.
    /// Numbers may come as any JSON number or as a numeric string; strings take numbers and booleans as text.
    /// </summary>
    public class ArchiveI : IArchive
    {
        private readonly JsonObject m_Json;

        public ArchiveI(JsonObject json)
        {
            // A null object becomes an empty one, so every lookup misses and every field keeps its
            // value.
            m_Json = json ?? new JsonObject();
        }

        public bool IsSending()
        {
            return false;
        }

        public bool IsReceiving()
        {
            return true;
        }

        public void DoSomething(ISerializable t)
        {
            // Reads the fields straight from this archive's own object, with no key, for the
            // top-level object.
            t.Serialize(this);
        }

        public void DoSomething(String tName, ISerializable t)
        {
            // A key that is absent, null or not an object, or a null target, leaves the target
            // untouched and logs nothing.
            JsonObject child = GetValue(tName) as JsonObject;
            if (child != null && t != null)
            {
                t.Serialize(new ArchiveI(child));
            }
        }

        public void DoSomething(String tName, ref byte t)
        {
            object value = GetValue(tName);
            if (value != null)
            {
                // Passing t boxes the current byte, so ToNumber converts to byte and this unbox
                // matches; a value of 300 overflows, is logged, and t keeps its old value.
                t = (byte)ToNumber(tName, value, t);
            }
        }

        public void DoSomething(String tName, ref ushort t)
        {
            object value = GetValue(tName);
            if (value != null)
            {
                t = (ushort)ToNumber(tName, value, t);
            }
        }

        public void DoSomething(String tName, ref int t)
        {
            object value = GetValue(tName);
            if (value != null)
            {
                // A double is rounded, not cut off, so 3.7 becomes 4; Convert rounds halves to
                // even, so 2.5 becomes 2.
                t = (int)ToNumber(tName, value, t);
            }
        }

        public void DoSomething(String tName, ref uint t)
        {
            object value = GetValue(tName);
            if (value != null)
            {
                t = (uint)ToNumber(tName, value, t);
            }
        }

        public void DoSomething(String tName, ref long t)
        {
            object value = GetValue(tName);
            if (value != null)
            {
                t = (long)ToNumber(tName, value, t);
            }
        }

        public void DoSomething(String tName, ref ulong t)
        {
            object value = GetValue(tName);
            if (value != null)
            {
                // A negative value such as -1 overflows ulong and keeps the old value.
                t = (ulong)ToNumber(tName, value, t);
            }
        }

        public void DoSomething(String tName, ref float t)
        {
            object value = GetValue(tName);
            if (value != null)
            {
                t = (float)ToNumber(tName, value, t);
            }
        }

        public void DoSomething(String tName, ref double t)
        {
            object value = GetValue(tName);
            if (value != null)
            {
                t = (double)ToNumber(tName, value, t);
            }
        }

        public void DoSomething(String tName, ref String t)
        {
            object value = GetValue(tName);
            if (value != null)
            {
                // Unlike the number overloads, this one takes any non-null value, and objects and
                // arrays arrive as their text.
                t = ToText(value);
            }
        }

        public void DoSomething(String tName, List<string> t)
        {
            JsonArray array = GetArray(tName);
            if (array != null)
            {
                // The list is cleared only once an array is found, so a missing or wrong-kind key
                // keeps the old contents.
                t.Clear();
                foreach (object item in array)
                {
                    // JSON null items stay null entries instead of being dropped, so the list has
                    // the array's length.
                    t.Add(item == null ? null : ToText(item));
                }
            }
        }

        public void DoSomething(String tName, List<int> t)
        {
            JsonArray array = GetArray(tName);
            if (array != null)
            {
                t.Clear();
                foreach (object item in array)
                {
                    // A bad item becomes 0 with a warning, and so does a JSON null item, because
                    // converting null to int fails.
                    t.Add((int)ToNumber(tName, item, 0));
                }
            }
        }

        public void DoSomething(String tName, List<byte> t)
        {
            JsonArray array = GetArray(tName);
            if (array != null)
            {
                t.Clear();
                foreach (object item in array)
                {
                    // The (byte)0 makes the fallback a byte, so ToNumber converts to byte; a plain
                    // 0 would box an int and this unbox to byte would throw.
                    t.Add((byte)ToNumber(tName, item, (byte)0));
                }
            }
        }

        public void DoSomething(String tName, List<long> t)
        {
            JsonArray array = GetArray(tName);
            if (array != null)
            {
                t.Clear();
                foreach (object item in array)
                {
                    t.Add((long)ToNumber(tName, item, 0L));
                }
            }
        }

        public void DoSomething<T>(String tName, List<T> t) where T : ISerializable, new()
        {
            JsonArray array = GetArray(tName);
            if (array != null)
            {
                t.Clear();
                foreach (object item in array)
                {
                    JsonObject child = item as JsonObject;
                    if (child == null)
                    {
                        // Items that are not objects are skipped, so the list can end up shorter
                        // than the array.
                        GameDebug.LogWarning("ArchiveI: an item of " + tName + " is not an object");
                        continue;
                    }
                    // Each item is built with the parameterless constructor, so fields absent from
                    // the item keep the defaults that constructor sets.
                    T element = new T();
                    element.Serialize(new ArchiveI(child));
                    t.Add(element);
                }
            }
        }

        public void DoSomething(String tName, ref ObscuredByte t)
        {
            // The plain value goes through the matching overload so that an absent or bad key
            // keeps it; the result is then assigned back even when it is unchanged.
            byte value = t;
            DoSomething(tName, ref value);
            t = value;
        }

        public void DoSomething(String tName, ref ObscuredUShort t)
        {
            ushort value = t;
            DoSomething(tName, ref value);
            t = value;
        }

        public void DoSomething(String tName, ref ObscuredUInt t)
        {
            uint value = t;
            DoSomething(tName, ref value);
            t = value;
        }

        public void DoSomething(String tName, ref ObscuredULong t)
        {
            ulong value = t;
            DoSomething(tName, ref value);
            t = value;
        }

        public void DoSomething(String tName, ref ObscuredFloat t)
        {
            float value = t;
            DoSomething(tName, ref value);
            t = value;
        }

        public void DoSomething(String tName, ref ObscuredDouble t)
        {
            double value = t;
            DoSomething(tName, ref value);
            t = value;
        }

        public void DoSomething(String tName, ref ObscuredString t)
        {
            object value = GetValue(tName);
            if (value != null)
            {
                t = ToText(value);
            }
        }

        private object GetValue(string name)
        {
            object value;
            // A null name and a key whose value is a JSON null both return null, and every caller
            // treats that as absent.
            if (name != null && m_Json.TryGetValue(name, out value))
            {
                return value;
            }
            return null;
        }

        private JsonArray GetArray(string name)
        {
            object value = GetValue(name);
            JsonArray array = value as JsonArray;
            // Warns only when the key holds something other than an array; an absent key returns
            // null without a warning.
            if (value != null && array == null)
            {
                GameDebug.LogWarning("ArchiveI: " + name + " is not an array");
            }
            return array;
        }

        // The value as a number in the type of fallback (boxed), or fallback when it is not a number of that range.
        private static object ToNumber(string name, object value, object fallback)
        {
            try
            {
                if (value is string)
                {
                    // A numeric string is parsed as a whole number first, so " 42 " becomes the
                    // long 42, and only otherwise as a double, so "1.5e3" gives 1500; with
                    // invariant culture, "1,5" throws FormatException and the fallback is used.
                    string text = ((string)value).Trim();
                    long integral;
                    if (long.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out integral))
                    {
                        value = integral;
                    }
                    else
                    {
                        value = double.Parse(text, NumberStyles.Float, CultureInfo.InvariantCulture);
                    }
                }
                if (value is bool)
                {
                    // A boolean counts as 1 or 0.
                    value = (bool)value ? 1 : 0;
                }
                // ChangeType checks the range and the kind: -1 into a uint throws
                // OverflowException, and a JsonObject, or null into a value type, throws
                // InvalidCastException; either way the fallback is returned.
                return Convert.ChangeType(value, fallback.GetType(), CultureInfo.InvariantCulture);
            }
            catch (Exception e)
            {
                if (e is FormatException || e is InvalidCastException || e is OverflowException)
                {
                    GameDebug.LogWarning("ArchiveI: " + name + " is not a " + fallback.GetType().Name + ": " + value);
                    return fallback;
                }
                // Any other exception is passed on to the caller.
                throw;
            }
        }

        private static string ToText(object value)
        {
            if (value is string)
            {
                return (string)value;
            }
            if (value is bool)
            {
                // Written in lower case to match JSON, where Convert.ToString would give "True".
                return (bool)value ? "true" : "false";
            }
            if (value is JsonObject || value is JsonArray)
            {
                return value.ToString();
            }
            // Invariant culture keeps 1.5 as "1.5" even where the culture uses a decimal comma.
            return Convert.ToString(value, CultureInfo.InvariantCulture);
        }
    }
}
