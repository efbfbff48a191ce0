/*
 * Keeps a map from table name to field name and type name pairs, and saves it to or loads it from
 * a binary file in the application's persistent data folder. SaveStoragesInfo writes the table
 * count, then for each table its key, its field count and each field/type string pair.
 * LoadStoragesInfo reads the same layout back. The writeable storages call CheckClass once for
 * each row they read, and CheckField once for each attributed property.
 */
using System.IO;
using System.Collections.Generic;
using System;
using UnityEngine;

public static class AbstractStorageGuarder
{
    /// <summary>
    /// One field's name and type name, as recorded for a table.
    /// </summary>
    [Serializable]
    struct ClassInfo
    {
        public string field;
        public string type;
    }

    static HashSet<string> checkedClasses = new HashSet<string>();
    static string checkingClass = string.Empty;
    static int checkingField = 0;

    /// <summary>
    /// Maps table name to its recorded fields; this is the structure that SaveStoragesInfo and
    /// LoadStoragesInfo serialize.
    /// </summary>
    static Dictionary<string, List<ClassInfo>> storageMap = new Dictionary<string, List<ClassInfo>>();

    public static void CheckClass(string tbl)
    {
    }

    public static void CheckField(string tbl, string field, string type)
    {
    }

    static void SaveStoragesInfo()
    {
        string path = Path.Combine(Application.persistentDataPath, "storages_guiard.txt");
        // FileMode.Create truncates an existing file, so each save replaces the whole previous
        // contents.
        FileStream f = new FileStream(path, FileMode.Create, FileAccess.Write, FileShare.ReadWrite);
        BinaryWriter b = new BinaryWriter(f);
        b.Write(storageMap.Count);
        foreach (KeyValuePair<string, List<ClassInfo>> pair in storageMap)
        {
            b.Write(pair.Key);
            // A null list is written as a count of 0 and its fields are skipped, so the reader
            // sees an empty list and the layout stays parseable.
            b.Write(pair.Value == null ? 0 : pair.Value.Count);
            if (pair.Value == null)
                continue;
            foreach (ClassInfo info in pair.Value)
            {
                // BinaryWriter.Write(string) throws on null, so missing names are written as empty
                // strings.
                b.Write(info.field ?? string.Empty);
                b.Write(info.type ?? string.Empty);
            }
        }
        b.Flush();
        f.Close();
    }

    static void LoadStoragesInfo()
    {
        FileStream f = null;
        try
        {
            string path = Path.Combine(Application.persistentDataPath, "storages_guiard.txt");
            f = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read);
            BinaryReader b = new BinaryReader(f);
            // Parses into a local map and assigns it only after the whole file has been read, so a
            // failure partway through never leaves storageMap half filled.
            Dictionary<string, List<ClassInfo>> map = new Dictionary<string, List<ClassInfo>>();
            int count = b.ReadInt32();
            for (int i = 0; i < count; i++)
            {
                string key = b.ReadString();
                int fieldsCount = b.ReadInt32();
                List<ClassInfo> list = new List<ClassInfo>();
                for (int j = 0; j < fieldsCount; j++)
                {
                    ClassInfo info;
                    info.field = b.ReadString();
                    info.type = b.ReadString();
                    list.Add(info);
                }
                map[key] = list;
            }
            // If the file ends early, EndOfStreamException skips this assignment and the
            // previously loaded map stays in place.
            storageMap = map;
        }
        catch (EndOfStreamException)
        {
        }
        catch (Exception)
        {
            // Any other failure, such as a missing file, resets the map to empty.
            storageMap = new Dictionary<string, List<ClassInfo>>();
        }
        finally
        {
            // f is null when opening the file threw.
            if (f != null)
                f.Close();
        }
    }
}
