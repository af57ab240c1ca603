// Stand-in for Firebase Auth and the Firebase Realtime Database as FirebaseManager uses them.
// Auth turns a provider credential into a stable user id. The database is a small working
// replacement: one tree of values by path, kept in the JSON file named by the setting
// FIREBASE_DATABASE_FILE (default firebase-db.json in the working folder), read and written on every
// call, so a save made on one run is loaded on another. Whole numbers read back as long, as there.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;

namespace Firebase.Auth
{
    public class Credential
    {
        internal string Provider, Token;
    }

    public static class FacebookAuthProvider
    {
        public static Credential GetCredential(string accessToken) => new Credential { Provider = "facebook.com", Token = accessToken };
    }

    public class FirebaseUser
    {
        public string UserId { get; internal set; }
    }

    public class FirebaseAuth
    {
        public static FirebaseAuth DefaultInstance { get; } = new FirebaseAuth();
        public FirebaseUser CurrentUser { get; private set; }

        public Task<FirebaseUser> SignInWithCredential(Credential credential)
        {
            if (credential == null || string.IsNullOrEmpty(credential.Token))
                return Task.FromException<FirebaseUser>(new ArgumentException("invalid credential"));
            // The user id is the first 14 bytes of a SHA-256 of provider and token, as 28
            // lowercase hex characters, so it follows the token; the real service keeps one id per
            // account whatever the token.
            byte[] hash = SHA256.HashData(Encoding.UTF8.GetBytes(credential.Provider + ":" + credential.Token));
            CurrentUser = new FirebaseUser { UserId = Convert.ToHexString(hash, 0, 14).ToLowerInvariant() };
            return Task.FromResult(CurrentUser);
        }
    }
}

namespace Firebase.Database
{
    public class FirebaseDatabase
    {
        public static FirebaseDatabase DefaultInstance { get; } = new FirebaseDatabase();
        public DatabaseReference RootReference => new DatabaseReference(new string[0]);
        public DatabaseReference GetReference(string path) => RootReference.Child(path);

        static readonly object gate = new object();

        static string FilePath
        {
            get
            {
                string f = Environment.GetEnvironmentVariable("FIREBASE_DATABASE_FILE");
                return string.IsNullOrEmpty(f) ? "firebase-db.json" : f;
            }
        }

        internal static object Read(string[] path)
        {
            lock (gate)
            {
                object node = Load();
                foreach (string key in path)
                    node = node is Dictionary<string, object> d && d.TryGetValue(key, out object c) ? c : null;
                return node;
            }
        }

        internal static void Write(string[] path, object value)
        {
            lock (gate)
            {
                value = Normalize(value);
                if (path.Length == 0)
                {
                    Save(value as Dictionary<string, object> ?? new Dictionary<string, object>());
                    return;
                }
                var root = Load();
                var chain = new List<Dictionary<string, object>> { root };
                for (int i = 0; i < path.Length - 1; i++)
                {
                    var d = chain[i];
                    if (!(d.TryGetValue(path[i], out object c) && c is Dictionary<string, object> next))
                        d[path[i]] = next = new Dictionary<string, object>();
                    chain.Add(next);
                }
                if (value == null) chain[path.Length - 1].Remove(path[path.Length - 1]);
                else chain[path.Length - 1][path[path.Length - 1]] = value;
                // Empty branches are not kept.
                for (int i = path.Length - 1; i > 0; i--)
                    if (chain[i].Count == 0) chain[i - 1].Remove(path[i - 1]);
                Save(root);
            }
        }

        static object Normalize(object v)
        {
            switch (v)
            {
                case null: return null;
                case string _: case bool _: return v;
                case float f: return (double)f;
                case double _: return v;
                case decimal m: return (double)m;
                case sbyte _: case byte _: case short _: case ushort _: case int _: case uint _: case long _:
                    return Convert.ToInt64(v);
                case IDictionary dict:
                    var d = new Dictionary<string, object>();
                    foreach (DictionaryEntry e in dict)
                    {
                        object c = Normalize(e.Value);
                        if (c != null) d[e.Key.ToString()] = c;
                    }
                    return d.Count == 0 ? null : d;
                // Lists and arrays end here and throw, while the real database also accepts lists.
                default: throw new ArgumentException("unsupported database value type " + v.GetType());
            }
        }

        static Dictionary<string, object> Load()
        {
            if (!File.Exists(FilePath)) return new Dictionary<string, object>();
            using var doc = JsonDocument.Parse(File.ReadAllText(FilePath));
            return FromJson(doc.RootElement) as Dictionary<string, object> ?? new Dictionary<string, object>();
        }

        static object FromJson(JsonElement e)
        {
            switch (e.ValueKind)
            {
                case JsonValueKind.Object: return e.EnumerateObject().ToDictionary(p => p.Name, p => FromJson(p.Value));
                case JsonValueKind.String: return e.GetString();
                case JsonValueKind.Number: return e.TryGetInt64(out long l) ? (object)l : e.GetDouble();
                case JsonValueKind.True: return true;
                case JsonValueKind.False: return false;
                default: return null;
            }
        }

        static void Save(Dictionary<string, object> root)
        {
            File.WriteAllText(FilePath, JsonSerializer.Serialize(root, new JsonSerializerOptions { WriteIndented = true }));
        }
    }

    public class DatabaseReference
    {
        readonly string[] path;
        internal DatabaseReference(string[] path) { this.path = path; }

        public string Key => path.Length == 0 ? null : path[path.Length - 1];

        public DatabaseReference Child(string pathString) =>
            new DatabaseReference(path.Concat(pathString.Split('/', StringSplitOptions.RemoveEmptyEntries)).ToArray());

        public Task SetValueAsync(object value)
        {
            // The file is written before the task is returned, so the task comes back already
            // finished, or faulted on an error; the real database completes it only after the
            // server answers.
            try { FirebaseDatabase.Write(path, value); return Task.CompletedTask; }
            catch (Exception e) { return Task.FromException(e); }
        }

        public Task<DataSnapshot> GetValueAsync()
        {
            try { return Task.FromResult(new DataSnapshot(Key, FirebaseDatabase.Read(path))); }
            catch (Exception e) { return Task.FromException<DataSnapshot>(e); }
        }
    }

    public class DataSnapshot
    {
        internal DataSnapshot(string key, object value) { Key = key; Value = value; }

        public string Key { get; }
        /// <summary>A leaf (long, double, bool, string), a Dictionary&lt;string, object&gt; for a branch, or null.</summary>
        public object Value { get; }
        public bool Exists => Value != null;

        public IEnumerable<DataSnapshot> Children =>
            Value is Dictionary<string, object> d ? d.Select(p => new DataSnapshot(p.Key, p.Value)).ToList() : new List<DataSnapshot>();

        public DataSnapshot Child(string pathString)
        {
            object node = Value;
            string key = Key;
            foreach (string k in pathString.Split('/', StringSplitOptions.RemoveEmptyEntries))
            {
                node = node is Dictionary<string, object> d && d.TryGetValue(k, out object c) ? c : null;
                key = k;
            }
            return new DataSnapshot(key, node);
        }
    }
}
