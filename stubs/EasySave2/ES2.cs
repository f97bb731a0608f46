// Replacement for Easy Save 2 (ES2, ES2Type, ES2Writer, ES2Reader, ES2_float), written from its callers
// in src/: each key is a real file under Application.persistentDataPath. Dictionaries are kept as JSON;
// any other value goes through the ES2Type of its type.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using UnityEngine;

public static class ES2 {

    /// <summary>
    /// The key is used as a bare file name; the "?tag=" form, which Easy Save 2 reads as a tag
    /// inside one file, is not parsed here.
    /// </summary>
    static string FileOf(string key) => Path.Combine(Application.persistentDataPath, key);

    public static bool Exists(string key) => File.Exists(FileOf(key));

    public static void Delete(string key) => File.Delete(FileOf(key));

    public static void Save<T>(T data, string key) {
        Directory.CreateDirectory(Application.persistentDataPath);
        if (data is IDictionary) {
            File.WriteAllText(FileOf(key), JsonSerializer.Serialize(data));
            return;
        }
        using BinaryWriter writer = new BinaryWriter(File.Create(FileOf(key)));
        TypeOf(data.GetType()).Write(data, new ES2Writer(writer));
    }

    public static T Load<T>(string key) {
        using BinaryReader reader = new BinaryReader(File.OpenRead(FileOf(key)));
        return (T)TypeOf(typeof(T)).Read(new ES2Reader(reader));
    }

    public static Dictionary<TKey, TValue> LoadDictionary<TKey, TValue>(string key) {
        return JsonSerializer.Deserialize<Dictionary<TKey, TValue>>(File.ReadAllText(FileOf(key)));
    }

    /// <summary>
    /// The ES2Type class, among those the program holds, that writes and reads the given type.
    /// </summary>
    static ES2Type TypeOf(Type type) {
        return typeof(ES2Type).Assembly.GetTypes()
            .Where(t => t.IsSubclassOf(typeof(ES2Type)) && !t.IsAbstract)
            .Select(t => (ES2Type)Activator.CreateInstance(t))
            .First(t => t.type == type);
    }
}

public abstract class ES2Type {
    public byte key;
    public Type type;

    public ES2Type(Type type) {
        this.type = type;
    }

    public abstract void Write(object data, ES2Writer writer);
    public abstract object Read(ES2Reader reader);
}

public class ES2Writer {
    public BinaryWriter writer;

    public ES2Writer(BinaryWriter writer) {
        this.writer = writer;
    }

    public void Write(float[] data) {
        writer.Write(data.Length);
        ES2_float type = new ES2_float();
        foreach (float f in data) type.Write(f, this);
    }
}

public class ES2Reader {
    public BinaryReader reader;

    public ES2Reader(BinaryReader reader) {
        this.reader = reader;
    }

    public T[] ReadArray<T>(ES2Type type) {
        T[] items = new T[reader.ReadInt32()];
        for (int i = 0; i < items.Length; i++) items[i] = (T)type.Read(this);
        return items;
    }
}

public sealed class ES2_float : ES2Type {
    public ES2_float() : base(typeof(float)) { }

    public override void Write(object data, ES2Writer writer) => writer.writer.Write((float)data);
    public override object Read(ES2Reader reader) => reader.reader.ReadSingle();
}
