/*
 * Enums for how far a syntax descriptor spans text and how its token is matched.
 */
using System.Xml.Serialization;

namespace galrarix.Windows.Syntax
{
    public enum DescriptorType
    {
        Word,
        ToEOL,
        ToCloseToken
    }
    public enum DescriptorRecognition
    {
        WholeWord,
        StartsWith,
        Contains
    }
}
