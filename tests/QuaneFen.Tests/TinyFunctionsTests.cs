/*
 * Drives TinyFunctions against real machine state: the Pictures folder, the temp folder, the
 * current user's registry Run key and the shared Settings.Default. Each test writes the settings
 * it depends on before calling the function, because Settings.Default is one object for the whole
 * process and keeps values between tests. Files and folders a test creates are removed in finally
 * blocks so a failed assertion still cleans up.
 */
using System;
using System.IO;
using Microsoft.Win32;
using QuaneFen.Properties;
using Xunit;

namespace QuaneFen.Tests
{
    /// <summary>
    /// The shared functions that do no UI work, through the jobs that call them.
    /// </summary>
    public class TinyFunctionsTests
    {
        [Fact]
        public void SavePathIsNewEachTimeInThePicturesFolder()
        {
            // Writing to the first path makes it taken, so the second call has to choose another
            // name rather than return the same one.
            string first = TinyFunctions.GenerateSavePath(".png");
            File.WriteAllText(first, "taken");
            try
            {
                string second = TinyFunctions.GenerateSavePath(".png");

                Assert.NotEqual(first, second);
                // GenerateSavePath only hands back a name, and the file must not exist yet.
                Assert.False(File.Exists(second));
                Assert.EndsWith(".png", second);
                Assert.Equal(Path.GetDirectoryName(first), Path.GetDirectoryName(second));
                Assert.StartsWith(Environment.GetFolderPath(Environment.SpecialFolder.MyPictures), second);
            }
            finally
            {
                // This file sits in the user's real Pictures folder, so it is deleted even when an
                // assertion fails.
                File.Delete(first);
            }
        }

        /// <summary>
        /// Option 0 leaves the file neither in place nor in the target, 1 moves it into
        /// AfterFolder, and 2 leaves it where it was.
        /// </summary>
        [Theory]
        [InlineData(0, false, false)]
        [InlineData(1, false, true)]
        [InlineData(2, true, false)]
        public void AfterUploadTrashesMovesOrLeavesTheFile(int option, bool stays, bool moved)
        {
            // A GUID in "N" form (32 hex digits) gives each run its own folder, so leftovers from
            // an earlier run cannot decide the result.
            string folder = Path.Combine(Path.GetTempPath(), "QuaneFenAfter" + Guid.NewGuid().ToString("N"));
            string target = Path.Combine(folder, "moved");
            Directory.CreateDirectory(target);
            string file = Path.Combine(folder, "grab.png");
            File.WriteAllText(file, "grab");
            Settings.Default.AfterUpload = option;
            Settings.Default.AfterFolder = target;
            try
            {
                TinyFunctions.AfterUpload(file);

                Assert.Equal(stays, File.Exists(file));
                Assert.Equal(moved, File.Exists(Path.Combine(target, "grab.png")));
            }
            finally
            {
                // The recursive delete also removes the copy that option 1 moved into the target.
                Directory.Delete(folder, true);
            }
        }

        [Fact]
        public void RunOnStartupAddsAndRemovesTheRunEntry()
        {
            const string run = @"Software\Microsoft\Windows\CurrentVersion\Run";

            // RunOnStartup returns the state it set and stores it in the setting as well as the
            // registry; Contains allows the value to hold more than the bare assembly path.
            Assert.True(TinyFunctions.RunOnStartup(true));
            Assert.True(Settings.Default.RunOnStartup);
            using (RegistryKey key = Registry.CurrentUser.OpenSubKey(run))
            {
                Assert.Contains(typeof(TinyFunctions).Assembly.Location, (string)key.GetValue("QuaneFen"));
            }

            // Turning it off has to remove the value, not just empty it.
            Assert.False(TinyFunctions.RunOnStartup(false));
            Assert.False(Settings.Default.RunOnStartup);
            using (RegistryKey key = Registry.CurrentUser.OpenSubKey(run))
            {
                Assert.Null(key.GetValue("QuaneFen"));
            }
        }

        [Fact]
        public void ClearMemberSettingsEmptiesOnlyTheMemberServices()
        {
            Settings.Default.Username = "ann@example.com";
            Settings.Default.FTPserver = "ftp://files.example/";
            Settings.Default.FTPpassword = "stored";
            Settings.Default.SFTPport = "22";
            Settings.Default.MMusername = "ann";
            Settings.Default.S3password = "stored";
            Settings.Default.RackPassword = "stored";
            Settings.Default.RackNameLength = 8;

            TinyFunctions.ClearMemberSettings();

            Assert.Equal("", Settings.Default.FTPserver);
            Assert.Equal("", Settings.Default.FTPpassword);
            Assert.Equal("", Settings.Default.SFTPport);
            Assert.Equal("", Settings.Default.MMusername);
            Assert.Equal("", Settings.Default.S3password);
            Assert.Equal("", Settings.Default.RackPassword);
            // The rack name length goes back to 3, not to zero.
            Assert.Equal(3, Settings.Default.RackNameLength);
            Assert.Equal("ann@example.com", Settings.Default.Username);
            // ClearMemberSettings keeps Username, so the test clears it itself so that later tests
            // do not inherit it.
            Settings.Default.Username = "";
        }
    }
}
