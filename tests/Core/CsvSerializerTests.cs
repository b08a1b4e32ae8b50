/*
 * Round-trips two rows through CSVSerializer in the temp folder. A row whose Name is null must
 * read back with an empty Name, and both Count values must be unchanged.
 */
using System.IO;
using System.Linq;
using ConfigurationManager.Framework.SharedTypes.CsvSerialization;
using Xunit;

namespace ConfigurationManager.Tests.Core
{
    public class CoreCsvSerializerTests
    {
        public class CoreCsvRow
        {
            [CsvElement("Name", 1)]
            public string Name { get; set; }

            [CsvElement("Count", 2)]
            public int Count { get; set; }
        }

        [Fact]
        public void ANullValueIsWrittenAsAnEmptyField()
        {
            string folder = Path.GetTempPath();
            var serializer = new CSVSerializer<CoreCsvRow>();

            serializer.Serialize(new[] { new CoreCsvRow { Count = 2 }, new CoreCsvRow { Name = "b", Count = 3 } }, folder, "CoreCsvRows.csv");

            // ToList reads every row before the file is deleted, so the assertions use rows
            // already in memory.
            var rows = serializer.Deserialize(folder, "CoreCsvRows.csv").ToList();
            File.Delete(Path.Combine(folder, "CoreCsvRows.csv"));
            Assert.Equal(new[] { "", "b" }, rows.Select(r => r.Name));
            Assert.Equal(new[] { 2, 3 }, rows.Select(r => r.Count));
        }
    }
}
