/*
 * Checks AutoIncrementCRUD over a JSON file. A missing file reads as empty, and new records are
 * numbered one past the highest Id kept. Records come back when a new instance reads the file, and
 * malformed JSON makes the constructor throw.
 */
using System;
using System.IO;
using System.Linq;
using DravaFen.Services;
using Newtonsoft.Json;
using SoldeNia.Standard.Interfaces;
using Xunit;

namespace Program.Tests.DravaFen;

public class ProfileTests
{
    /// <summary>
    /// A minimal IId record, so the store has an Id to number and a Name to compare.
    /// </summary>
    public class Record : IId
    {
        public int Id { get; set; }

        public string Name { get; set; }
    }

    [Fact]
    public void NewRecordsAreNumberedPastTheHighestKeptAndReadBackFromTheFile()
    {
        var file = new FileInfo(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"), "Settings", "profiles.json"));
        // Neither the folder nor the file exists yet, so this reads an absent file.
        Assert.Empty(new AutoIncrementCRUD<Record>(file).ReadAll());
        file.Directory.Create();
        File.WriteAllText(file.FullName, "[{\"Id\":5,\"Name\":\"kept\"}]");

        var crud = new AutoIncrementCRUD<Record>(file);
        // With Id 5 already kept, the next record gets 6 and the one after it 7.
        Assert.Equal(6, crud.Create(new Record { Name = "first" }).Id);
        Assert.Equal(7, crud.Create(new Record { Name = "second" }).Id);

        var reread = new AutoIncrementCRUD<Record>(file);
        Assert.Equal(new[] { "kept", "first", "second" }, reread.ReadAll().Select(r => r.Name));
        Assert.Equal("first", reread.Read(6).Name);

        File.WriteAllText(file.FullName, "{ not a list");
        // The text is not valid JSON, so the failure comes from the constructor's load rather than
        // from a later read.
        Assert.ThrowsAny<JsonException>(() => new AutoIncrementCRUD<Record>(file));
        // Parent is the GUID folder, because the file sits one level down in Settings.
        file.Directory.Parent.Delete(true);
    }
}
