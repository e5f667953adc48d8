/*
 * Tests the file-type check and parameter extraction against real files written into a temp
 * folder. xUnit creates a new class instance for each test, so each test gets its own folder,
 * which Dispose removes afterwards.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using Xunit;

namespace PedmFileParametersExtractor.Tests
{
    public class ExtractorTests : IDisposable
    {
        /// <summary>
        /// Header bytes for the .msi cases; the tests only rely on IsSupported accepting them under
        /// a .msi name.
        /// </summary>
        private static readonly byte[] MsiHeader = { 0xD0, 0xCF, 0x11, 0xE0, 0xA1, 0xB1, 0x1A, 0xE1, 0x00 };

        private readonly string _folder = Directory.CreateTempSubdirectory("ope-tests-").FullName;

        /// <summary>
        /// The recursive delete also removes every file written by Write.
        /// </summary>
        public void Dispose() => Directory.Delete(_folder, true);

        private string Write(string fileName, byte[] content)
        {
            var path = Path.Combine(_folder, fileName);
            File.WriteAllBytes(path, content);
            return path;
        }

        [Fact]
        public void IsSupported_AcceptsExeAndMsiWithTheirHeaders()
        {
            // Accepting "setup.EXE" shows the extension check ignores case; on success the error
            // is an empty string, not null.
            Assert.True(SupportedFileTypes.IsSupported(Write("setup.EXE", "MZ"u8.ToArray()), out var error));
            Assert.Equal("", error);
            Assert.True(SupportedFileTypes.IsSupported(Write("setup.msi", MsiHeader), out error));
            Assert.Equal("", error);
        }

        /// <summary>
        /// The one-byte "short.exe" row shows a header too short to read is refused with the
        /// executable message rather than throwing.
        /// </summary>
        [Theory]
        [InlineData(null, "", "The selected file does not exist.")]
        [InlineData("notes.txt", "MZ", "Only .exe and .msi files are supported.")]
        [InlineData("fake.exe", "ZM plain text", "The selected file is not a valid executable.")]
        [InlineData("short.exe", "M", "The selected file is not a valid executable.")]
        [InlineData("fake.msi", "MZ", "The selected file is not a valid Windows Installer package.")]
        public void IsSupported_RefusesWithItsMessage(string? fileName, string content, string expected)
        {
            // A null name builds a path that is never written, to reach the missing-file message.
            var path = fileName == null ? Path.Combine(_folder, "missing.exe") : Write(fileName, Encoding.ASCII.GetBytes(content));

            Assert.False(SupportedFileTypes.IsSupported(path, out var error));
            Assert.Equal(expected, error);
        }

        [Fact]
        public void ExtractParameters_GivesNameHashPathAndOrganization()
        {
            using var key = RSA.Create(2048);
            // The quoted organization contains a comma, so Signature must be the whole O value
            // without quotes.
            var request = new CertificateRequest("CN=Test Publisher, O=\"Contoso, Ltd\", C=US", key, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
            using var certificate = request.CreateSelfSigned(DateTimeOffset.UtcNow, DateTimeOffset.UtcNow.AddDays(1));
            var content = certificate.Export(X509ContentType.Cert);
            var path = Write("publisher.cer", content);

            var parameters = ParametersExtractor.ExtractParameters(path);

            Assert.Equal("publisher.cer", parameters.Name);
            // Path is the containing folder, not the full file path.
            Assert.Equal(_folder, parameters.Path);
            // Hash is the uppercase hex SHA-256 of the raw file bytes.
            Assert.Equal(Convert.ToHexString(SHA256.HashData(content)), parameters.Hash);
            Assert.Equal("Contoso, Ltd", parameters.Signature);
        }

        [Fact]
        public void ExtractParameters_UnsignedFileHasEmptySignature()
        {
            // A file with no signature gives an empty Signature, not null.
            Assert.Equal("", ParametersExtractor.ExtractParameters(Write("unsigned.exe", "MZ"u8.ToArray())).Signature);
        }
    }
}
