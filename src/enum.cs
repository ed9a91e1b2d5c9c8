/*
 * Named character codes used by the serializer's Hebrew checks, and the encodings that a
 * StructElement attribute can name for Hebrew text.
 */
namespace StructSerializer
{
    public enum ASCI_DATA
    {
        HEBREW_MIN = 1487,
        HEBREW_MAX = 1515,
        GERSHAIM = 0x22,
        EMPTY = 0x20,
        SYMBOL_MIN = 0x21,
        SYMBOL_MAX = 0x2f,
        DOT = 0x2e
    }
    public enum HebEncoding
    {
        Unicode = 0,
        LowerCase = 1,
        UpperCase = 2,      //upper case
        MsDos = 3,           //dos
        UnicodeReversed = 4
    }
}
