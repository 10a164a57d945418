/*
 * Makes a deep copy of any object graph by serializing it with DataContractSerializer into an
 * in-memory binary XML stream and reading it back.
 */
using System;
using System.IO;
using System.Runtime.Serialization;
using System.Xml;

namespace ParatiePlus.Service.Core.Impl;

public static class ExtensionMethods
{
    public static T DeepClone<T>(this T obj)
    {
        // A null input returns default(T) without touching the serializer.
        if (Object.ReferenceEquals(obj, null)) return default(T);

        // With PreserveObjectReferences, an object reached twice in the source stays a single
        // shared object in the copy.
        DataContractSerializerSettings settings = new DataContractSerializerSettings()
        {
            PreserveObjectReferences = true
        };
        DataContractSerializer ser = new DataContractSerializer(typeof(T), settings);

        using (MemoryStream ms = new MemoryStream())
        {
            using (XmlDictionaryWriter writer = XmlDictionaryWriter.CreateBinaryWriter(ms, null, null, false))
            {
                ser.WriteObject(writer, obj);
                writer.Flush();
            }
            // Rewind so reading starts at the first written byte.
            ms.Position = 0;
            XmlDictionaryReader reader = XmlDictionaryReader.CreateBinaryReader(ms, XmlDictionaryReaderQuotas.Max);
            try
            {
                return (T)ser.ReadObject(reader);
            }
            finally
            {
                if (reader != null) ((IDisposable)reader).Dispose();
            }
        }
    }
}
