/*
 * Builds a JsonObject from an object. The object's Serialize calls a DoSomething overload for each
 * named field, and that overload stores the value under its key in m_Json, widening the smaller
 * integer types to long. Lists always become a new JsonArray. Each nested object is serialized
 * into a child ArchiveO, and the child's JsonObject is stored under the key. Once Serialize
 * returns, Json holds the result.
 */
using System;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using SimpleJson;

namespace PelviRio
{
    /// <summary>
    /// Writing archive: builds the JSON object of an object through its Serialize(IArchive).
    /// Numbers are stored as long, ulong, float or double, strings as string (null stays null), lists as JsonArray,
    /// nested objects as JsonObject; Obscured values as their plain value.
    /// </summary>
    public class ArchiveO : IArchive
    {
        private readonly JsonObject m_Json;

        public ArchiveO()
        {
            m_Json = new JsonObject();
        }

        public JsonObject Json
        {
            // Returns the live object, not a copy, so later DoSomething calls still change what a
            // caller holds.
            get { return m_Json; }
        }

        public bool IsSending()
        {
            return true;
        }

        public bool IsReceiving()
        {
            return false;
        }

        public void DoSomething(ISerializable t)
        {
            // Writes the fields into this archive's own object instead of under a key.
            t.Serialize(this);
        }

        public void DoSomething(String tName, ISerializable t)
        {
            // A null object is stored as a JSON null, which ArchiveI treats as absent, so its
            // target stays unchanged.
            m_Json[tName] = ToJson(t);
        }

        public void DoSomething(String tName, ref byte t)
        {
            // Assignment overwrites, so a name written twice keeps the last value.
            m_Json[tName] = (long)t;
        }

        public void DoSomething(String tName, ref ushort t)
        {
            m_Json[tName] = (long)t;
        }

        public void DoSomething(String tName, ref int t)
        {
            m_Json[tName] = (long)t;
        }

        public void DoSomething(String tName, ref uint t)
        {
            // uint widens to long without loss, so 4294967295 stays positive.
            m_Json[tName] = (long)t;
        }

        public void DoSomething(String tName, ref long t)
        {
            m_Json[tName] = t;
        }

        public void DoSomething(String tName, ref ulong t)
        {
            // Kept as ulong, because values above long's range would not fit in a long.
            m_Json[tName] = t;
        }

        public void DoSomething(String tName, ref float t)
        {
            m_Json[tName] = t;
        }

        public void DoSomething(String tName, ref double t)
        {
            m_Json[tName] = t;
        }

        public void DoSomething(String tName, ref String t)
        {
            // A null string is stored as a JSON null.
            m_Json[tName] = t;
        }

        public void DoSomething(String tName, List<string> t)
        {
            JsonArray array = new JsonArray();
            // A null list still writes an empty array, so the key is always present.
            if (t != null)
            {
                foreach (string item in t)
                {
                    array.Add(item);
                }
            }
            m_Json[tName] = array;
        }

        public void DoSomething(String tName, List<int> t)
        {
            JsonArray array = new JsonArray();
            if (t != null)
            {
                foreach (int item in t)
                {
                    array.Add((long)item);
                }
            }
            m_Json[tName] = array;
        }

        public void DoSomething(String tName, List<byte> t)
        {
            JsonArray array = new JsonArray();
            if (t != null)
            {
                foreach (byte item in t)
                {
                    array.Add((long)item);
                }
            }
            m_Json[tName] = array;
        }

        public void DoSomething(String tName, List<long> t)
        {
            JsonArray array = new JsonArray();
            if (t != null)
            {
                foreach (long item in t)
                {
                    array.Add(item);
                }
            }
            m_Json[tName] = array;
        }

        public void DoSomething<T>(String tName, List<T> t) where T : ISerializable, new()
        {
            JsonArray array = new JsonArray();
            if (t != null)
            {
                foreach (T item in t)
                {
                    // Null items become JSON nulls, which ArchiveI skips with a warning when it
                    // reads the list back.
                    array.Add(ToJson(item));
                }
            }
            m_Json[tName] = array;
        }

        public void DoSomething(String tName, ref ObscuredByte t)
        {
            // The Obscured value is first converted to its plain type, then widened like the plain
            // overload does it.
            m_Json[tName] = (long)(byte)t;
        }

        public void DoSomething(String tName, ref ObscuredUShort t)
        {
            m_Json[tName] = (long)(ushort)t;
        }

        public void DoSomething(String tName, ref ObscuredUInt t)
        {
            m_Json[tName] = (long)(uint)t;
        }

        public void DoSomething(String tName, ref ObscuredULong t)
        {
            m_Json[tName] = (ulong)t;
        }

        public void DoSomething(String tName, ref ObscuredFloat t)
        {
            m_Json[tName] = (float)t;
        }

        public void DoSomething(String tName, ref ObscuredDouble t)
        {
            m_Json[tName] = (double)t;
        }

        public void DoSomething(String tName, ref ObscuredString t)
        {
            m_Json[tName] = (string)t;
        }

        private static JsonObject ToJson(ISerializable t)
        {
            if (t == null)
            {
                return null;
            }
            // Each nested object gets its own archive, so its keys do not mix with the parent's.
            ArchiveO child = new ArchiveO();
            t.Serialize(child);
            return child.Json;
        }
    }
}
