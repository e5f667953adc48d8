/*
 * Validates a chosen file in three steps: it must exist, have an .exe or .msi extension in any
 * case, and start with that type's header bytes. Each failure returns false with a user-facing
 * message in error.
 */
using System;
using System.IO;

namespace PedmFileParametersExtractor;

public static class SupportedFileTypes
{
    public const string DialogFilter =
        "Executable and installer files (*.exe;*.msi)|*.exe;*.msi";

    private static readonly byte[] ExeHeader = { 0x4D, 0x5A }; // "MZ"
    private static readonly byte[] MsiHeader = { 0xD0, 0xCF, 0x11, 0xE0, 0xA1, 0xB1, 0x1A, 0xE1 };

    /// <summary>
    /// Determines whether the specified file is a supported installer type (.exe or .msi).
    /// </summary>
    /// <param name="filePath">Full path to the file.</param>
    /// <param name="error">Output message describing why the file is not supported.</param>
    public static bool IsSupported(string filePath, out string error)
    {
        error = string.Empty;

        if (string.IsNullOrWhiteSpace(filePath) || !File.Exists(filePath))
        {
            error = "The selected file does not exist.";
            return false;
        }

        var extension = Path.GetExtension(filePath);
        bool isExe = string.Equals(extension, ".exe", StringComparison.OrdinalIgnoreCase);
        bool isMsi = string.Equals(extension, ".msi", StringComparison.OrdinalIgnoreCase);

        if (!isExe && !isMsi)
        {
            error = "Only .exe and .msi files are supported.";
            return false;
        }

        // The header is chosen by extension, so a file renamed to .msi that begins with MZ fails.
        if (!StartsWith(filePath, isExe ? ExeHeader : MsiHeader))
        {
            error = isExe ? "The selected file is not a valid executable." : "The selected file is not a valid Windows Installer package.";
            return false;
        }

        return true;
    }

    private static bool StartsWith(string filePath, byte[] expectedHeader)
    {
        try
        {
            using var stream = File.OpenRead(filePath);
            var buffer = new byte[expectedHeader.Length];
            var offset = 0;

            // Read may return fewer bytes than asked, so this loops until the buffer is full. A
            // zero return means end of file, so a file shorter than the header, e.g. one byte
            // against the two-byte ExeHeader, is rejected.
            while (offset < buffer.Length)
            {
                var bytesRead = stream.Read(buffer, offset, buffer.Length - offset);
                if (bytesRead == 0)
                {
                    return false;
                }

                offset += bytesRead;
            }

            for (var i = 0; i < expectedHeader.Length; i++)
            {
                if (buffer[i] != expectedHeader[i])
                {
                    return false;
                }
            }

            return true;
        }
        catch (IOException)
        {
            return false;
        }
        catch (UnauthorizedAccessException)
        {
            return false;
        }
    }
}
