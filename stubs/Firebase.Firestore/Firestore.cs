// Stand-in for Firebase.Firestore (server and SDK): collections of documents (id -> fields) kept in
// "firestore.json" in Application.persistentDataPath, read at first use after Engine.Reset and written
// after each write, so what one run writes the next run reads. Integers are stored and read back as
// long, reals as double, maps as Dictionary<string, object>, arrays as List<object>, as Firestore does.
// Tasks complete at once; ContinueWithOnMainThread hands them to the frame loop.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Threading.Tasks;
using UnityEngine;

namespace Firebase.Firestore
{
    public enum FirestoreError { Ok = 0, InvalidArgument = 3, NotFound = 5 }

    public sealed class FirestoreException : Exception
    {
        /// <summary>
        /// The error code is dropped and no ErrorCode property is kept, unlike the SDK's
        /// FirestoreException, which exposes the code it was given.
        /// </summary>
        public FirestoreException(FirestoreError errorCode, string message) : base(message) { }
    }

    public sealed partial class FirebaseFirestore
    {
        static FirebaseFirestore instance;
        static FirebaseFirestore() { Engine.Resetting += () => instance = null; }

        // collection path -> document id -> fields
        internal readonly Dictionary<string, SortedDictionary<string, Dictionary<string, object>>> collections;
        readonly string file;

        FirebaseFirestore()
        {
            file = Path.Combine(Application.persistentDataPath, "firestore.json");
            collections = new Dictionary<string, SortedDictionary<string, Dictionary<string, object>>>();
            if (!File.Exists(file)) return;
            using var doc = JsonDocument.Parse(File.ReadAllText(file));
            foreach (var c in doc.RootElement.EnumerateObject())
            {
                var docs = new SortedDictionary<string, Dictionary<string, object>>(StringComparer.Ordinal);
                foreach (var d in c.Value.EnumerateObject()) docs[d.Name] = (Dictionary<string, object>)Read(d.Value);
                collections[c.Name] = docs;
            }
        }

        public static FirebaseFirestore DefaultInstance => instance ??= new FirebaseFirestore();

        public CollectionReference Collection(string path)
        {
            var parts = Segments(path);
            if (parts.Length % 2 == 0) throw new ArgumentException("Invalid collection path: " + path);
            return new CollectionReference(this, string.Join("/", parts));
        }
        public DocumentReference Document(string path)
        {
            var parts = Segments(path);
            if (parts.Length % 2 == 1) throw new ArgumentException("Invalid document path: " + path);
            return new DocumentReference(this, string.Join("/", parts.Take(parts.Length - 1)), parts[parts.Length - 1]);
        }
        internal static string[] Segments(string path)
        {
            if (string.IsNullOrEmpty(path)) throw new ArgumentException("A path must be a non-empty string.");
            var parts = path.Split('/');
            if (parts.Any(string.IsNullOrEmpty)) throw new ArgumentException("Invalid path (empty segment): " + path);
            return parts;
        }

        internal Dictionary<string, object> Get(string collection, string id) =>
            collections.TryGetValue(collection, out var docs) && docs.TryGetValue(id, out var f) ? f : null;
        internal IEnumerable<KeyValuePair<string, Dictionary<string, object>>> All(string collection) =>
            collections.TryGetValue(collection, out var docs) ? docs.ToList() : Enumerable.Empty<KeyValuePair<string, Dictionary<string, object>>>();
        internal void Put(string collection, string id, Dictionary<string, object> fields)
        {
            if (!collections.TryGetValue(collection, out var docs))
                collections[collection] = docs = new SortedDictionary<string, Dictionary<string, object>>(StringComparer.Ordinal);
            docs[id] = fields;
            Save();
        }

        void Save()
        {
            var ms = new MemoryStream();
            using (var w = new Utf8JsonWriter(ms, new JsonWriterOptions { Indented = true, Encoder = System.Text.Encodings.Web.JavaScriptEncoder.UnsafeRelaxedJsonEscaping }))
            {
                w.WriteStartObject();
                foreach (var c in collections)
                {
                    w.WritePropertyName(c.Key);
                    w.WriteStartObject();
                    foreach (var d in c.Value) { w.WritePropertyName(d.Key); Write(w, d.Value); }
                    w.WriteEndObject();
                }
                w.WriteEndObject();
            }
            File.WriteAllBytes(file, ms.ToArray());
        }

        // ---- values: what the SDK accepts, as the server keeps them ----
        internal static object Store(object v)
        {
            switch (v)
            {
                case null: case bool _: case string _: return v;
                case int _: case long _: case short _: case byte _: case sbyte _: case ushort _: case uint _: return Convert.ToInt64(v);
                case float f: return (double)f;
                case double _: return v;
                case IDictionary d:
                    var map = new Dictionary<string, object>();
                    foreach (DictionaryEntry e in d) map[(string)e.Key] = Store(e.Value);
                    return map;
                case IEnumerable e: return e.Cast<object>().Select(Store).ToList();
            }
            throw new ArgumentException($"Unable to convert object of type {v.GetType().FullName} to a Firestore value.");
        }
        internal static object Copy(object v) => v switch
        {
            Dictionary<string, object> m => m.ToDictionary(p => p.Key, p => Copy(p.Value)),
            List<object> l => l.Select(Copy).ToList(),
            _ => v,
        };

        static void Write(Utf8JsonWriter w, object v)
        {
            switch (v)
            {
                case null: w.WriteNullValue(); break;
                case bool b: w.WriteBooleanValue(b); break;
                case string s: w.WriteStringValue(s); break;
                case long l: w.WriteNumberValue(l); break;
                case double d:
                    string r = d.ToString("R", CultureInfo.InvariantCulture);
                    w.WriteRawValue(r.IndexOfAny(new[] { '.', 'E' }) < 0 ? r + ".0" : r, true);
                    break;
                case Dictionary<string, object> m:
                    w.WriteStartObject();
                    foreach (var p in m) { w.WritePropertyName(p.Key); Write(w, p.Value); }
                    w.WriteEndObject();
                    break;
                case List<object> list:
                    w.WriteStartArray();
                    foreach (var x in list) Write(w, x);
                    w.WriteEndArray();
                    break;
            }
        }
        static object Read(JsonElement e)
        {
            switch (e.ValueKind)
            {
                case JsonValueKind.String: return e.GetString();
                case JsonValueKind.True: return true;
                case JsonValueKind.False: return false;
                case JsonValueKind.Number:
                    return e.GetRawText().IndexOfAny(new[] { '.', 'e', 'E' }) < 0 && e.TryGetInt64(out long l) ? l : (object)e.GetDouble();
                case JsonValueKind.Object: return e.EnumerateObject().ToDictionary(p => p.Name, p => Read(p.Value));
                case JsonValueKind.Array: return e.EnumerateArray().Select(Read).ToList();
                default: return null;
            }
        }
    }

    public partial class Query
    {
        internal readonly FirebaseFirestore db;
        internal readonly string collection;

        internal Query(FirebaseFirestore db, string collection) { this.db = db; this.collection = collection; }

        /// <summary>Documents in id order.</summary>
        public Task<QuerySnapshot> GetSnapshotAsync()
        {
            var snaps = db.All(collection).Select(d => new DocumentSnapshot(new DocumentReference(db, collection, d.Key), d.Value)).ToList();
            return Task.FromResult(new QuerySnapshot(snaps));
        }
    }

    public sealed partial class CollectionReference : Query
    {
        internal CollectionReference(FirebaseFirestore db, string path) : base(db, path) { }
        public DocumentReference Document(string path)
        {
            var parts = FirebaseFirestore.Segments(path);
            if (parts.Length % 2 == 0) throw new ArgumentException("Invalid document path: " + collection + "/" + path);
            return db.Document(collection + "/" + path);
        }
    }

    public sealed partial class DocumentReference
    {
        readonly FirebaseFirestore db;
        readonly string collection;
        internal DocumentReference(FirebaseFirestore db, string collection, string id) { this.db = db; this.collection = collection; Id = id; }

        public string Id { get; }
        public string Path => collection + "/" + Id;

        /// <summary>Writes the document's fields.</summary>
        public Task SetAsync(object documentData)
        {
            // Only maps get past this check: a class marked FirestoreData, or an anonymous type,
            // ends in Store's ArgumentException, while the SDK converts such objects by
            // reflection.
            if (!(FirebaseFirestore.Store(documentData) is Dictionary<string, object> fields))
                throw new ArgumentException("Document data must be a map of fields.");
            db.Put(collection, Id, fields);
            return Task.CompletedTask;
        }

        /// <summary>Changes the given fields of an existing document; fails with NotFound if there is none.</summary>
        public Task UpdateAsync(IDictionary<string, object> updates)
        {
            var old = db.Get(collection, Id);
            if (old == null) return Task.FromException(new FirestoreException(FirestoreError.NotFound, "No document to update: " + Path));
            var fields = (Dictionary<string, object>)FirebaseFirestore.Copy(old);
            // Each key is stored as one top-level field, so a key "a.b" makes a field with that
            // name; the SDK reads a dotted key as a path into nested maps and changes only that
            // nested field.
            foreach (var p in updates) fields[p.Key] = FirebaseFirestore.Store(p.Value);
            db.Put(collection, Id, fields);
            return Task.CompletedTask;
        }

        public Task<DocumentSnapshot> GetSnapshotAsync() => Task.FromResult(new DocumentSnapshot(this, db.Get(collection, Id)));
    }

    public sealed partial class DocumentSnapshot
    {
        readonly Dictionary<string, object> fields;
        internal DocumentSnapshot(DocumentReference reference, Dictionary<string, object> fields)
        {
            Reference = reference;
            this.fields = fields == null ? null : (Dictionary<string, object>)FirebaseFirestore.Copy(fields);
        }

        public DocumentReference Reference { get; }
        public bool Exists => fields != null;
        public Dictionary<string, object> ToDictionary() => fields == null ? null : (Dictionary<string, object>)FirebaseFirestore.Copy(fields);

        public T GetValue<T>(string path)
        {
            if (!TryGetValue(path, out T value)) throw new InvalidOperationException($"Field '{path}' not found in document '{Reference.Path}'.");
            return value;
        }
        public bool TryGetValue<T>(string path, out T value)
        {
            value = default;
            // Only a top-level field name is matched, so a dotted path such as "a.b" finds
            // nothing; the SDK's GetValue follows such a path into nested maps.
            if (fields == null || !fields.TryGetValue(path, out var v)) return false;
            value = Convert<T>(v);
            return true;
        }
        static T Convert<T>(object v)
        {
            if (v == null || v is T) return (T)v;
            Type t = Nullable.GetUnderlyingType(typeof(T)) ?? typeof(T);
            // Only primitives, decimal and string are converted, and anything else throws; for
            // example, GetValue<List<string>> on a stored array fails, where the SDK would
            // deserialize it, as it also does for classes marked FirestoreData.
            if (v is IConvertible && (t.IsPrimitive || t == typeof(decimal) || t == typeof(string)))
                return (T)System.Convert.ChangeType(v, t, CultureInfo.InvariantCulture);
            throw new ArgumentException($"Unable to convert value of type {v.GetType().Name} to {typeof(T).Name}.");
        }
    }

    public sealed partial class QuerySnapshot : IEnumerable<DocumentSnapshot>
    {
        readonly List<DocumentSnapshot> documents;
        internal QuerySnapshot(List<DocumentSnapshot> documents) { this.documents = documents; }
        public IEnumerable<DocumentSnapshot> Documents => documents;
        public IEnumerator<DocumentSnapshot> GetEnumerator() => documents.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
