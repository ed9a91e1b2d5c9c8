/*
 * Declares small record types for the tests: Line with explicit column positions, Layout with
 * arrays, bounded sizes and nested date types laid out in declaration order, and Strict, which
 * does not derive from Serializer and measures 0.
 */
using System;
using StructSerializer;
namespace StructSerializer.Tests
{
    // Small records used by the tests.
    public class Line : Serializer
    {
        /// <summary>
        /// Positions run back to back from 0, so the widths 4+6+3+3+5+5+6+5+8 give the 45 chars
        /// GetSize is expected to report.
        /// </summary>
        [StructElement(Position = 0, Size = 4)] public int I;
        [StructElement(Position = 4, Size = 6)] public long L;
        [StructElement(Position = 10, Size = 3)] public short S;
        [StructElement(Position = 13, Size = 3)] public byte B;
        [StructElement(Position = 16, Size = 5)] public float F;
        [StructElement(Position = 21, Size = 5)] public double D;
        [StructElement(Position = 26, Size = 6)] public decimal M;
        [StructElement(Position = 32, Size = 5)] public string Name;
        [StructElement(Position = 37, Size = 8)] public DateTime When;
    }

    public class Layout : Serializer
    {
        [StructElement(Occurs = 3, Size = 2)] public int[] Codes;
        /// <summary>
        /// For measuring, the tests expect MaxOccurs and MaxSize to win over Occurs and Size, so
        /// this array counts 4x2 chars and Text counts 10.
        /// </summary>
        [StructElement(Occurs = 2, MaxOccurs = 4, Size = 2)] public HebEncoding[] Kinds;
        [StructElement(Occurs = 2)] public CDateOnlyShort[] Dates;
        [StructElement(Size = 3, MaxSize = 10)] public string Text;
        [StructElement] public CDateAndTimeLong Stamp;
        [StructElement(Size = 8)] public DateTime When;
        [StructElement(Size = 6)] public decimal Amount;
        [StructElement(Size = 1)] public HebEncoding Kind;
        [StructElement(Occurs = 2, Size = 6)] public decimal[] Rates;
        [StructElement(Occurs = 1, MaxOccurs = 2, Size = 8)] public DateTime[] Days;
        public int NotInRecord;
    }

    public class Strict
    {
        [StructElement(Size = 5)] public int Number;
        [StructElement(Size = 5)] public string Text;
        [StructElement(Size = 5, IsNumeric = true)] public string Digits;
        [StructElement(Size = 6)] public decimal Amount;
    }
}
