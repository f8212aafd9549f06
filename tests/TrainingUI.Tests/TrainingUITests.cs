/*
 * Tests UI helpers without any service. CurrentItemTable must survive an XmlSerializer round trip,
 * both alone and as a field before another member. ImageFileProvider must give relative paths
 * under a dropped folder. XmlStringAttributeToDoubleSorter must order attribute values as numbers.
 * Inputs are built in memory, except the file test, which uses a random temp folder it deletes in
 * finally.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Serialization;
using BeldeVia.IO;
using BeldeVia.Training.UI;
using Xunit;

namespace TrainingUI.Tests
{
    public class TrainingUITests
    {
        [Fact]
        public void CurrentItemTable_SurvivesTheSettingsXmlRoundTrip()
        {
            // Two random key/value pairs; both sides are sorted by key before comparing, so
            // enumeration order does not matter.
            var table = new CurrentItemTable { [Guid.NewGuid()] = Guid.NewGuid(), [Guid.NewGuid()] = Guid.NewGuid() };
            var serializer = new XmlSerializer(typeof(CurrentItemTable));
            var text = new StringWriter();
            serializer.Serialize(text, table);

            var read = (CurrentItemTable)serializer.Deserialize(new StringReader(text.ToString()));

            Assert.Equal(table.OrderBy(e => e.Key), read.OrderBy(e => e.Key));
        }

        /// <summary>
        /// XmlSerializer writes public fields in order, so Next follows the table in the XML.
        /// Reading Next back shows the table's reader stops at its own element.
        /// </summary>
        public class TableHolder
        {
            public CurrentItemTable CurrentItemTable;
            public string Next;
        }

        [Theory]
        [InlineData(0)]
        [InlineData(2)]
        public void CurrentItemTable_LeavesTheMembersAfterItToTheSerializer(int entries)
        {
            var holder = new TableHolder { CurrentItemTable = new CurrentItemTable(), Next = "next" };
            for (var i = 0; i < entries; i++)
                holder.CurrentItemTable[Guid.NewGuid()] = Guid.NewGuid();
            var serializer = new XmlSerializer(typeof(TableHolder));
            var text = new StringWriter();
            serializer.Serialize(text, holder);

            var read = (TableHolder)serializer.Deserialize(new StringReader(text.ToString()));

            Assert.Equal(entries, read.CurrentItemTable.Count);
            Assert.Equal("next", read.Next);
        }

        [Fact]
        public void ImageFileProvider_KeepsTheFolderStructureBelowADroppedFolder()
        {
            var root = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            var cats = Directory.CreateDirectory(Path.Combine(root, "cats"));
            Directory.CreateDirectory(Path.Combine(cats.FullName, "sub"));
            foreach (var f in new[] { Path.Combine(cats.FullName, "a.png"), Path.Combine(cats.FullName, "sub", "b.png"), Path.Combine(root, "x.png") })
                File.WriteAllText(f, "");
            try
            {
                // A folder, a loose file and a path that does not exist; missing.png must add
                // nothing.
                var files = new ImageFileProvider().GetAllImageFiles(new[] { cats.FullName, Path.Combine(root, "x.png"), Path.Combine(root, "missing.png") });

                // Files under the folder keep "cats" and its subfolder as their relative path. The
                // loose file gets an empty folder part, so Path.Combine gives just "x.png".
                // Separators become '/' so the expectation holds on any OS.
                Assert.Equal(new[] { "cats/a.png", "cats/sub/b.png", "x.png" },
                    files.Select(f => Path.Combine(f.Item1, f.Item2.Name).Replace(Path.DirectorySeparatorChar, '/')));
            }
            finally
            {
                Directory.Delete(root, true);
            }
        }

        [Theory]
        [InlineData(ListSortDirection.Ascending, "2,9,10,n/a")]
        [InlineData(ListSortDirection.Descending, "n/a,10,9,2")]
        public void OverviewColumnSort_ComparesAttributesAsNumbers(ListSortDirection direction, string expected)
        {
            var doc = new XmlDocument();
            doc.LoadXml("<tags><tag count='10'/><tag count='n/a'/><tag count='9'/><tag count='2'/></tags>");
            var rows = doc.SelectNodes("//tag").Cast<XmlNode>().ToList();

            // Passes the sorter's Compare method as the Comparison that List.Sort uses.
            rows.Sort(new XmlStringAttributeToDoubleSorter("@count", direction).Compare);

            Assert.Equal(expected, string.Join(",", rows.Select(r => r.Attributes["count"].Value)));
        }
    }
}
