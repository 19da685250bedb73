using System;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;

namespace PelviRio
{
    public interface IArchive
    {
        bool IsSending();
        bool IsReceiving();
        void DoSomething(ISerializable t);
        void DoSomething(String tName, ISerializable t);
        void DoSomething(String tName, ref byte t);
        void DoSomething(String tName, ref ushort t);
        void DoSomething(String tName, ref int t);
        void DoSomething(String tName, ref uint t);
        void DoSomething(String tName, ref long t);
        void DoSomething(String tName, ref ulong t);
        void DoSomething(String tName, ref float t);
        void DoSomething(String tName, ref double t);
        void DoSomething(String tName, ref System.String t);
        void DoSomething(String tName, List<string> t);
        void DoSomething(String tName, List<int> t);
        void DoSomething(String tName, List<byte> t);
        void DoSomething(String tName, List<long> t);
        void DoSomething<T>(String tName, List<T> t) where T : ISerializable, new();
        void DoSomething(String tName, ref ObscuredByte t);
        void DoSomething(String tName, ref ObscuredUShort t);
        void DoSomething(String tName, ref ObscuredUInt t);
        void DoSomething(String tName, ref ObscuredULong t);
        void DoSomething(String tName, ref ObscuredFloat t);
        void DoSomething(String tName, ref ObscuredDouble t);
        void DoSomething(String tName, ref ObscuredString t);
    }
}
