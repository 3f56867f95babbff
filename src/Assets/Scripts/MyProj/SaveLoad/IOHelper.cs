/*
 * Saves and loads objects as UTF-8 JSON, with an optional in-place XOR pass, and converts times to
 * and from Unix-second strings. SaveData serialises with the fields-only options, XORs if asked,
 * creates the folder and writes. LoadData reads, XORs the same way and deserialises, so both calls
 * must use the same encrypt flag.
 */
using System;
using System.IO;
using System.Reflection;
using System.Text;
using System.Text.Json;
using System.Text.Json.Serialization.Metadata;

/// <summary>
/// 存档读写: 只存字段(与Unity序列化一致), encrypt为true时对内容做异或加密
/// </summary>
public static class IOHelper
{
    private static readonly byte[] _key = Encoding.UTF8.GetBytes("牧剑：金丹隐世");

    private static readonly JsonSerializerOptions _options = new JsonSerializerOptions
    {
        IncludeFields = true,
        TypeInfoResolver = new DefaultJsonTypeInfoResolver { Modifiers = { FieldsOnly } }
    };

    /// <summary>
    /// Drops every member of an object contract that isn't a field, and any field marked
    /// NonSerialized. Removal runs backwards so the remaining indices stay valid.
    /// </summary>
    static void FieldsOnly(JsonTypeInfo ti)
    {
        if (ti.Kind != JsonTypeInfoKind.Object)
            return;

        for (int i = ti.Properties.Count - 1; i >= 0; i--)
        {
            FieldInfo fi = ti.Properties[i].AttributeProvider as FieldInfo;
            if (fi == null || fi.IsDefined(typeof(NonSerializedAttribute)))
                ti.Properties.RemoveAt(i);
        }
    }

    public static void CreateDirectory(string path)
    {
        if (!Directory.Exists(path))
            Directory.CreateDirectory(path);
    }

    public static void SaveData(string path, object obj, bool encrypt)
    {
        byte[] bytes = JsonSerializer.SerializeToUtf8Bytes(obj, obj.GetType(), _options);
        if (encrypt)
            Crypt(bytes);

        CreateDirectory(Path.GetDirectoryName(path));
        File.WriteAllBytes(path, bytes);
    }

    public static object LoadData(string path, Type type, bool encrypt)
    {
        // A missing file yields null rather than an exception.
        if (!File.Exists(path))
            return null;

        byte[] bytes = File.ReadAllBytes(path);
        if (encrypt)
            Crypt(bytes);

        return JsonSerializer.Deserialize(bytes, type, _options);
    }

    static void Crypt(byte[] bytes)
    {
        // XOR with a key that repeats every key-length bytes undoes itself, so the same pass both
        // encrypts and decrypts.
        for (int i = 0; i < bytes.Length; i++)
            bytes[i] ^= _key[i % _key.Length];
    }

    // 时间戳: UTC秒数
    public static string ToTimestamp(DateTime time)
    {
        return new DateTimeOffset(time.ToUniversalTime()).ToUnixTimeSeconds().ToString();
    }

    public static DateTime ToDateTime(string timestamp)
    {
        return DateTimeOffset.FromUnixTimeSeconds(long.Parse(timestamp)).LocalDateTime;
    }
}
