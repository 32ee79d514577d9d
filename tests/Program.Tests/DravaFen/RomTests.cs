/*
 * Builds two zips in a temp folder and checks RayfinRomService.GetRomVersion. It reads
 * rayfin.rom.version from system/build.prop inside the archive. It returns null for an archive
 * without that entry and for a file that does not exist.
 */
using System;
using System.IO;
using System.IO.Compression;
using DravaFen.Features.Rayfin;
using Xunit;

namespace Program.Tests.DravaFen;

public class RomTests
{
    [Fact]
    public void TheRomVersionIsReadFromTheBuildPropInsideTheZip()
    {
        string folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "rom-" + Guid.NewGuid().ToString("N"))).FullName;
        try
        {
            string rom = Path.Combine(folder, "update.zip"), plain = Path.Combine(folder, "plain.zip");
            using (var zip = ZipFile.Open(rom, ZipArchiveMode.Create))
            using (var writer = new StreamWriter(zip.CreateEntry("system/build.prop").Open()))
                writer.Write("ro.build.type=user\nrayfin.rom.version=4.5.2.17\n");
            using (var zip = ZipFile.Open(plain, ZipArchiveMode.Create))
                zip.CreateEntry("readme.txt");

            Assert.Equal("4.5.2.17", RayfinRomService.GetRomVersion(new FileInfo(rom)).ToString());
            Assert.Null(RayfinRomService.GetRomVersion(new FileInfo(plain)));
            Assert.Null(RayfinRomService.GetRomVersion(new FileInfo(Path.Combine(folder, "missing.zip"))));
        }
        finally
        {
            // Runs even when an assert fails, so the temp folder is removed either way.
            Directory.Delete(folder, true);
        }
    }
}
