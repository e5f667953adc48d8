/*
 * Holds the four text values shown for a chosen file, each defaulting to empty.
 */
namespace PedmFileParametersExtractor
{
    public class ExtractedParameters
    {
        public string Name { get; set; } = "";
        public string Hash { get; set; } = "";
        public string Signature { get; set; } = "";
        public string Path { get; set; } = "";
    }
}
