/*
 * Wraps a string-keyed Dictionary of objects and exposes it through the generic and non-generic
 * dictionary and collection interfaces, so that JSON parsed by JsonFx can land directly in it.
 * Every write path (constructors, Add, both indexers) funnels into the virtual Set, and every
 * lookup behind the indexers, TryGetValue and the typed helpers goes through the virtual Query, so
 * a subclass overriding those two sees that traffic. Explicit interface members forward to the
 * public methods or straight to the inner dictionary. Typed Query helpers unbox stored values,
 * turning a missing key into 0, false, '\0', null or the enum default, and ToString serializes the
 * contents back to JSON.
 */
using System;
using System.Text;
using System.Collections.Generic;
using JsonFx.Json;

namespace TELVEREN.Foundation {

    public class Dbase : ICollection<KeyValuePair<string, object>>, IDictionary<string, object>, IEnumerable<KeyValuePair<string, object>> ,System.Collections.ICollection, System.Collections.IDictionary  {

        /// <summary>
        /// Backing store for every entry; Count, Keys, Values, enumeration and CopyTo read it
        /// directly rather than through Query.
        /// </summary>
        Dictionary<string, object> data;

        public Dbase() {
            data = new Dictionary<string, object>();
        }

        public Dbase(int capacity) {
            data = new Dictionary<string, object>(capacity);
        }

        // initialize from paras in "key1, value1, key2, value2" style, the key must be a entry in data
        public Dbase(params object[] paras) : this(paras.Length / 2) {
            // Walks the arguments in pairs; the bound Length - 1 drops an unpaired last element,
            // so ("a", 1, "b") stores only a=1.
            for (int i = 0; i < paras.Length - 1; i += 2) {
                // A pair whose key isn't a string is skipped together with its value, and a
                // repeated key keeps the later value because Set overwrites.
                if(!(paras[i] is string))
                    continue;
                string k = paras[i] as string;

                Set(k, paras[i+1]);
            }

        }

        /// <summary>
        /// Runs once before the first use of Dbase and tells JsonReader to build JSON objects as
        /// Dbase and JSON arrays as object[], which is what QueryDbase and QueryArray expect when
        /// reading nested parsed data.
        /// </summary>
        static Dbase() {
            // register default type for json parsing
            JsonReader.RegisterDefaultDictionaryType<Dbase>();
            JsonReader.RegisterDefaultArrayType<object[]>();
        }

        #region System.Collections.IDictionary

        bool System.Collections.IDictionary.IsFixedSize { get { return ((System.Collections.IDictionary)data).IsFixedSize; } }

        bool System.Collections.IDictionary.IsReadOnly { get { return ((System.Collections.IDictionary)data).IsReadOnly; } }

        System.Collections.ICollection System.Collections.IDictionary.Keys { get { return ((System.Collections.IDictionary)data).Keys; } }

        System.Collections.ICollection System.Collections.IDictionary.Values { get { return ((System.Collections.IDictionary)data).Values; } }

        /// <summary>
        /// This non-generic indexer throws KeyNotFoundException on a missing key, unlike the public
        /// string indexer which returns null; a key that isn't a string fails the cast with
        /// InvalidCastException.
        /// </summary>
        object System.Collections.IDictionary.this[object key] { 
            get {
                if(!this.ContainsKey((string)key)) {
                    throw new KeyNotFoundException();
                }

                return this.Query((string)key); 
            } 
            set {
                this.Set((string)key, value);
            }
        }

        /// <summary>
        /// Routes through Add and so through Set, meaning an existing key is overwritten instead of
        /// rejected as Dictionary.Add would.
        /// </summary>
        void System.Collections.IDictionary.Add(object key, object value) {
            Add((string)key, value);
        }

        void System.Collections.IDictionary.Clear() {
            Clear();
        }

        bool System.Collections.IDictionary.Contains(object key) {
            return ContainsKey((string)key);
        }

        void System.Collections.IDictionary.Remove(object key) {
            Remove((string)key);
        }

        #endregion

        #region System.Collections.ICollection

        bool System.Collections.ICollection.IsSynchronized { get { return ((System.Collections.ICollection)data).IsSynchronized; } }

        object System.Collections.ICollection.SyncRoot { get { return ((System.Collections.ICollection)data).SyncRoot; } }

        void System.Collections.ICollection.CopyTo(Array array, int index) {
            ((System.Collections.ICollection)data).CopyTo(array, index);
        }


        #endregion

        #region System.Collections.Generic.IDictionary

        void IDictionary<string, object>.Add(string key, object value) {
            Add(key, value);
        }

        bool IDictionary<string, object>.ContainsKey(string key) {
            return ContainsKey(key);
        }

        bool IDictionary<string, object>.Remove(string key) {
            return Remove(key);
        }

        bool IDictionary<string, object>.TryGetValue(string key, out object value) {
            return TryGetValue(key, out value);
        }

        int ICollection<KeyValuePair<string, object>>.Count { get { return data.Count; } }

        bool ICollection<KeyValuePair<string, object>>.IsReadOnly { get { return ((ICollection<KeyValuePair<string, object>>)data).IsReadOnly; } }

        void ICollection<KeyValuePair<string, object>>.Add(KeyValuePair<string, object> item) {
            Add(item);
        }

        void ICollection<KeyValuePair<string, object>>.Clear() {
            Clear();
        }

        bool ICollection<KeyValuePair<string, object>>.Contains(KeyValuePair<string, object> item) {
            return Contains(item);
        }

        void ICollection<KeyValuePair<string, object>>.CopyTo(KeyValuePair<string, object>[] array, int arrayIndex) {
            ((ICollection<KeyValuePair<string, object>>)data).CopyTo(array, arrayIndex);
        }

        bool ICollection<KeyValuePair<string, object>>.Remove(KeyValuePair<string, object> item) {
            return Remove(item);
        }

        #endregion

        #region System.IEnumerable
        
        IEnumerator<KeyValuePair<string, object>> IEnumerable<KeyValuePair<string, object>>.GetEnumerator() {
            return ((IEnumerable<KeyValuePair<string, object>>)data).GetEnumerator();
        }

        System.Collections.IDictionaryEnumerator System.Collections.IDictionary.GetEnumerator() {
            return ((System.Collections.IDictionary)data).GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() {
            return ((System.Collections.IEnumerable)data).GetEnumerator();
        }

        private bool IDictionaryTryGetValue(string key, out object value) {
            return this.TryGetValue(key, out value);
        }
        
        #endregion

        #region class properties

        public int Count { get { return data.Count; } }

        public ICollection<string> Keys { get { return data.Keys; } }

        public ICollection<object> Values { get { return data.Values; } }

        /// <summary>
        /// Returns null both for a missing key and for a stored null; use ContainsKey or
        /// TryGetValue to tell them apart.
        /// </summary>
        public object this[string key] {
            get {
                if (!this.ContainsKey(key)) {
                    return null;
                }

                return this.Query(key);
            }

            set {
                this.Set(key, value);
            }
        }

        #endregion

        #region class method

        /// <summary>
        /// Serializes the entries as JSON with default writer settings; the using block disposes
        /// the writer before the builder is read.
        /// </summary>
        public override string ToString() {
            JsonWriterSettings setting = new JsonWriterSettings();
            StringBuilder sb = new StringBuilder();

            using (JsonWriter writer = new JsonWriter(sb, setting)) {
                writer.Write(this);
            }

            return sb.ToString();
        }

        /// <summary>
        /// Base lookup behind every read; returns null for a missing key instead of throwing.
        /// Virtual, so subclasses can change how values are found.
        /// </summary>
        public virtual object Query(string key) {
            object result = null;
            data.TryGetValue(key, out result);
            return result;
        }

        /// <summary>
        /// Single write point: assigns by indexer, so it adds a new key or replaces an existing
        /// value without error.
        /// </summary>
        public virtual void Set(string key, object value) {
            data[key] = value;
        }

        public void Add(KeyValuePair<string, object> item) {
            this.Add(item.Key, item.Value);
        }

        public void Add(string key, object value) {
            this.Set(key, value);
        }

        public void Clear() {
            data.Clear();
        }

        /// <summary>
        /// Matches only when the key exists and the stored value equals item.Value by
        /// object.Equals, which treats two nulls as equal.
        /// </summary>
        public bool Contains(KeyValuePair<string, object> item) {
            return this.ContainsKey(item.Key) && Equals(this.Query(item.Key), item.Value);
        }

        public bool ContainsKey(string key) {
            return data.ContainsKey(key);
        }

        /// <summary>
        /// Removes the key only if its current value matches, so a pair carrying a different value
        /// leaves the entry in place and returns false.
        /// </summary>
        public bool Remove(KeyValuePair<string, object> item) {
            return this.Contains(item) && this.Remove(item.Key);
        }

        public bool Remove(string key) {
            return data.Remove(key);
        }

        /// <summary>
        /// Assigns value from Query first, so a miss yields null, then checks presence separately
        /// so a stored null still returns true.
        /// </summary>
        public bool TryGetValue(string key, out object value) {
            value = this.Query(key);
            if (this.ContainsKey(key)) {
                return true;
            }

            return false;
        }

        /// <summary>
        /// A missing key or stored null yields 0; any other value must be a boxed int, since
        /// unboxing needs the exact type.
        /// </summary>
        public int QueryInt(string idx) {
            object r = this.Query(idx);
            return r == null ? 0 : (int)r;
        }

        /// <summary>
        /// JSON numbers may arrive boxed as int or double, so the exact runtime type is checked
        /// before unboxing; e.g. a boxed int 3 returns 3f and a boxed double 0.5 returns 0.5f.
        /// Anything else must already be a boxed float.
        /// </summary>
        public float QueryFloat(string idx) {
            object r = this.Query(idx);

            if(r == null) {
                return 0;
            }
            else if(r.GetType() == typeof(int)) {
                return (int)r;
            }
            else if(r.GetType() == typeof(double)) {
                return (float)(double)r;
            }

            return (float)r;
        }


        /// <summary>
        /// Same type dispatch as QueryFloat, widening int or float and otherwise expecting a boxed
        /// double.
        /// </summary>
        public double QueryDouble(string idx) {
            object r = this.Query(idx);

            if(r == null) {
                return 0;
            }
            else if(r.GetType() == typeof(int)) {
                return (int)r;
            }
            else if(r.GetType() == typeof(float)) {
                return (float)r;
            }

            return (double)r;
        }

        public char QueryChar(string idx) {
            object r = this.Query(idx);
            return r == null ? '\0' : (char)r;
        }

        public bool QueryBoolean(string idx) {
            object r = this.Query(idx);
            return r == null ? false : (bool)r;
        }

        public string QueryString(string idx) {
            return (string)this.Query(idx);
        }

        /// <summary>
        /// Null for a missing key; a nested JSON object is parsed as Dbase through the static
        /// constructor's registration, so it casts here.
        /// </summary>
        public Dbase QueryDbase(string idx) {
            object o = this.Query(idx);

            if(o == null) {
                return null;
            }

            return (Dbase)o;
        }

        /// <summary>
        /// Returns null when the key is missing and throws when the stored value is not a T[];
        /// arrays parsed from JSON are object[], so QueryArray&lt;object&gt; is the matching call
        /// for them.
        /// </summary>
        public T[] QueryArray<T>(string key) {
            object res = Query(key);
            if (res == null) {
                return null;
            }
            if (res is T[]) {
                return (T[])res;
            }

            throw new Exception(string.Format("Key {0} is not array with expected type.\n", key));
        }

        public object[] QueryArray(string key) {
            return this.QueryArray<object>(key);
        }

        /// <summary>
        /// Accepts a value already stored as T or an enum name string parsed by Enum.Parse, where
        /// an unknown name throws ArgumentException; a missing key or any other type returns
        /// default(T).
        /// </summary>
        public T QueryEnum<T>(string idx) {
            object r = this.Query(idx);
            if (r is T) {
                return (T)r;
            } else if (r is string) {
                return (T)Enum.Parse(typeof(T), (string)r);
            } else {
                return default(T);
            }
        }

        #endregion
    }
}
