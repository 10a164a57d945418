/*
 * Stores pressure samples at (Y, Z) points and round-trips a whole list to an XML file with
 * XmlSerializer. Reading and writing rely on the public parameterless constructors and the public
 * fields.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;

namespace seep
{
    [Serializable()]
    public class NodalPressures : List<NodalPressure>
    {
        public NodalPressures() { }
        public NodalPressures(ICollection<NodalPressure> collection) : base(collection) { }
        /// <summary>
        /// Creates or overwrites filename and writes every element as a NodalPressure entry.
        /// Flushing before Close pushes the buffered text to disk.
        /// </summary>
        public void XMLSerialize(string filename)
        {
            XmlSerializer x = new XmlSerializer(typeof(NodalPressures));
            TextWriter writer = new StreamWriter(filename);
            x.Serialize(writer, this);
            writer.Flush();
            writer.Close();
        }
        /// <summary>
        /// Reads a file written by XMLSerialize. The cast holds because the serializer was built
        /// for NodalPressures.
        /// </summary>
        public static NodalPressures XMLDeserialize(string filename)
        {
            XmlSerializer x = new XmlSerializer(typeof(NodalPressures));
            TextReader reader = new StreamReader(filename);
            NodalPressures np = (NodalPressures)x.Deserialize(reader);
            reader.Close();
            return np;
        }
    }

    [Serializable()]
    public class NodalPressure
    {
        public float Y, Z, Pressure;
        public NodalPressure() { }
        public NodalPressure(float y, float z, float p)
        {
            Y = y;
            Z = z;
            Pressure = p;
        }
    }
}
