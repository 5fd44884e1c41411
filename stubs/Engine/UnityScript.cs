// Stand-in for the UnityScript and Boo runtime helpers that the converted scripts name
// (UnityScript.Lang.Array, UnityBuiltins, UnityRuntimeServices, Boo's RuntimeServices), written from
// their callers.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;

namespace UnityScript.Lang
{
    /// <summary>UnityScript's growable, untyped array.</summary>
    public class Array : IEnumerable
    {
        readonly List<object> items = new List<object>();

        public Array() { }
        public Array(params object[] items) { this.items.AddRange(items); }

        public int length { get { return items.Count; } }
        public object this[int index] { get { return items[index]; } }
        public void Push(object value) { items.Add(value); }
        public void push(object value) { items.Add(value); }

        public object pop()
        {
            object last = items[items.Count - 1];
            items.RemoveAt(items.Count - 1);
            return last;
        }

        public void Reverse() { items.Reverse(); }
        public void reverse() { items.Reverse(); }

        public System.Array ToBuiltin(Type type)
        {
            System.Array result = System.Array.CreateInstance(type, items.Count);
            for (int i = 0; i < items.Count; i++) result.SetValue(items[i], i);
            return result;
        }

        public IEnumerator GetEnumerator() { return items.GetEnumerator(); }
    }

    public static class UnityBuiltins
    {
        public static float parseFloat(object value) { return Convert.ToSingle(value, CultureInfo.InvariantCulture); }
        public static int parseInt(object value) { return (int)Convert.ToDouble(value, CultureInfo.InvariantCulture); }
    }

    public static class UnityRuntimeServices
    {
        public static readonly IEnumerator EmptyEnumerator = new object[0].GetEnumerator();
        public static IEnumerator GetEnumerator(object enumerable) { return ((IEnumerable)enumerable).GetEnumerator(); }

        /// <summary>Writes a loop variable back into the collection; the callers only read theirs.</summary>
        public static void Update(IEnumerator enumerator, object value) { }
    }
}

namespace Boo.Lang.Runtime
{
    public static class RuntimeServices
    {
        public static string op_Addition(string left, object right) { return left + right; }
    }
}
