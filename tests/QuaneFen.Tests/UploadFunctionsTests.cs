using Xunit;

namespace QuaneFen.Tests
{
    /// <summary>
    /// The rules that turn what the user typed into upload addresses, and the password hash
    /// that signing in and every upload send.
    /// </summary>
    public class UploadFunctionsTests
    {
        [Fact]
        public void AddressesAndFoldersAreNormalised()
        {
            Assert.Equal("a/b", UploadFunctions.DirParse("//a/b\\"));
            Assert.Equal("/a/", UploadFunctions.RackDir("a"));
            Assert.Equal("/", UploadFunctions.RackDir(""));
            Assert.Equal("http://grabs.example/", UploadFunctions.UrlParse("grabs.example"));
            Assert.Equal("https://grabs.example/", UploadFunctions.UrlParse("https://grabs.example/"));
            Assert.Equal("ftp://files.example/", UploadFunctions.FtpServerParse("www.Files.example"));
            Assert.Equal("host.example", UploadFunctions.SftpServerParse("sftp://sftp.host.example/"));
        }

        [Fact]
        public void PasswordHashIsLowerCaseMd5AndNullForNoPassword()
        {
            Assert.Equal("5ebe2294ecd0e0f08eab7690d2a6ee69", UploadFunctions.HashPass("secret"));
            Assert.Null(UploadFunctions.HashPass(null));
        }
    }
}
