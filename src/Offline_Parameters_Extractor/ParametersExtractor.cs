/*
 * Builds the parameter set for one file. The name and folder come from the path, the hash is
 * SHA-256 over the full content, and the signature is the O= organization of the certificate read
 * from the file, or empty.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;

namespace PedmFileParametersExtractor
{
    public static class ParametersExtractor
    {
        public static ExtractedParameters ExtractParameters(string filePath)
        {
            string hash;
            using (var fileStream = File.OpenRead(filePath))
            using (var sha256 = SHA256.Create())
            {
                // BitConverter gives hyphenated uppercase hex pairs, e.g. bytes 0xAB 0x01 become
                // "AB-01", so removing hyphens yields a 64-character uppercase string.
                hash = BitConverter.ToString(sha256.ComputeHash(fileStream)).Replace("-", "");
            }

            // GetDirectoryName returns null for a root path, which is mapped to empty here.
            return new ExtractedParameters
            {
                Name = Path.GetFileName(filePath),
                Hash = hash,
                Signature = GetOrganization(filePath),
                Path = Path.GetDirectoryName(filePath) ?? string.Empty
            };
        }

        /// <summary>
        /// Returns the organization (O=) from the Authenticode certificate embedded in the file.
        /// Returns empty string if the file is unsigned or the certificate cannot be read.
        /// </summary>
        private static string GetOrganization(string path)
        {
            try
            {
                using var cert = new X509Certificate2(path);
                var subject = cert.SubjectName.Decode(X500DistinguishedNameFlags.UseNewLines);
                foreach (var line in subject.Split('\n'))
                {
                    var trimmed = line.Trim();
                    if (trimmed.StartsWith("O=", StringComparison.OrdinalIgnoreCase))
                    {
                        // Substring(2) drops the "O=" prefix, and surrounding quotes, as in
                        // O="Example, Inc.", are stripped.
                        return trimmed.Substring(2).Trim().Trim('"');
                    }
                }
                return "";
            }
            catch
            {
                return "";
            }
        }
    }
}
