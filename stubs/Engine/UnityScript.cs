// Stand-in for the UnityScript runtime helpers that the converted scripts name
// (UnityScript.Lang.Array, UnityRuntimeServices), written from their callers.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityScript.Lang
{
    /// <summary>UnityScript's growable, untyped array.</summary>
    public class Array : IEnumerable
    {
        readonly List<object> items = new List<object>();

        public Array() { }
        public Array(params object[] items) { this.items.AddRange(items); }

        public int length { get { return items.Count; } }
        /// <summary>
        /// Get-only here; UnityScript's Array also lets an element be set by index.
        /// </summary>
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

    public static class UnityRuntimeServices
    {
        public static readonly IEnumerator EmptyEnumerator = new object[0].GetEnumerator();
    }
}
