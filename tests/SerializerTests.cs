/*
 * Exercises the binary and XML serialization extensions in memory and the file helper's write and
 * read overloads on disk, all with one small Sample holding a string and a double array. Every
 * comparison goes through AssertSame, which demands a distinct instance with equal fields, so a
 * "copy" that returns the same reference fails. The file test works in a fresh temporary directory
 * and deletes it recursively at the end.
 */
using System;
using System.IO;
using GallaNix.Extensions;
using GallaNix.Files;
using Xunit;

namespace GallaNix.Tests
{
    [Serializable]
    public class Sample
    {
        public string Name { get; set; }
        public double[] Values { get; set; }
    }

    public class SerializerTests
    {
        private static Sample NewSample() => new Sample { Name = "cell", Values = new[] { 3.7, 4.2 } };

        private static void AssertSame(Sample expected, Sample actual)
        {
            Assert.NotSame(expected, actual);
            Assert.Equal(expected.Name, actual.Name);
            // Assert.Equal on arrays compares elements in order, not references.
            Assert.Equal(expected.Values, actual.Values);
        }

        [Fact]
        public void DeepCopiesAndRoundTripsInMemory()
        {
            Sample sample = NewSample();
            AssertSame(sample, sample.DeepCopyByBin());
            AssertSame(sample, sample.DeepCopyByXml());
            AssertSame(sample, sample.SerializeByBin().DeserializeByBin<Sample>());

            byte[] xml = sample.SerializeByXml();
            // A nonzero last byte shows the returned array carries no zero padding after the
            // written XML.
            Assert.NotEqual(0, xml[^1]);
            AssertSame(sample, xml.DeserializeByXml<Sample>());
        }

        [Fact]
        public void WritesAndReadsXmlAndBinFiles()
        {
            string dir = Path.Combine(Path.GetTempPath(), "gallanix-ser-" + Guid.NewGuid().ToString("N"));
            Sample sample = NewSample();

            string xmlFile = Path.Combine(dir, "a.xml");
            Assert.True(FileSerializeHelper.WriteToXml(sample, dir, xmlFile));
            AssertSame(sample, FileSerializeHelper.ReadFromXml<Sample>(xmlFile));
            Sample smaller = new Sample { Name = "c", Values = new[] { 1.5 } };
            // Writing the shorter object over the longer file must leave no tail from the first
            // write for the read below to succeed.
            FileSerializeHelper.WriteToXml(smaller, xmlFile);
            AssertSame(smaller, FileSerializeHelper.ReadFromXml<Sample>(dir, xmlFile));

            string binFile = Path.Combine(dir, "a.bin");
            Assert.False(FileSerializeHelper.WriteToBin(sample, binFile));
            Assert.True(FileSerializeHelper.WriteToBin(sample, dir, binFile));
            AssertSame(sample, FileSerializeHelper.ReadFromBin<Sample>(binFile));
            Assert.True(FileSerializeHelper.WriteToBin(smaller, binFile));
            AssertSame(smaller, FileSerializeHelper.ReadFromBin<Sample>(dir, binFile));
            // Byte equality proves the file holds exactly the smaller object's serialization, with
            // no leftover bytes from the larger write.
            Assert.Equal(smaller.SerializeByBin(), File.ReadAllBytes(binFile));
            Assert.True(FileSerializeHelper.WriteToBin(sample, binFile));
            Assert.True(FileSerializeHelper.WriteToBin(smaller, dir, binFile));
            Assert.Equal(smaller.SerializeByBin(), File.ReadAllBytes(binFile));

            string missing = Path.Combine(dir, "sub", "none.bin");
            // Reading a missing file through the directory overload yields null, yet the next
            // assert expects the file to have been created.
            Assert.Null(FileSerializeHelper.ReadFromBin<Sample>(Path.Combine(dir, "sub"), missing));
            Assert.True(File.Exists(missing));
            Directory.Delete(dir, true);
        }
    }
}
