// Stand-in for UnityEngine.Localization.Tables.TableReference and TableEntryReference: a string table
// named by its collection name and an entry named by its key (both convert from string).
using System;

namespace UnityEngine.Localization.Tables
{
    [Serializable]
    public struct TableReference
    {
        [SerializeField] string m_TableCollectionName;
        public string TableCollectionName => m_TableCollectionName ?? "";
        public static implicit operator TableReference(string name) => new TableReference { m_TableCollectionName = name };
        public override string ToString() => $"TableReference({TableCollectionName})";
    }

    [Serializable]
    public struct TableEntryReference
    {
        [SerializeField] string m_Key;
        public string Key => m_Key ?? "";
        public static implicit operator TableEntryReference(string key) => new TableEntryReference { m_Key = key };
        public override string ToString() => $"TableEntryReference({Key})";
    }
}
