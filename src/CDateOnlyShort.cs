/*
 * Holds a date as a two-digit year, a month and a day, each two characters wide, for the struct
 * serializer. It is built from a DateTime (year modulo 100), from a yymmdd integer or numeric
 * string, or by copying. Date(), the implicit DateTime conversion and IsValid expand the year with
 * a pivot at 80. The == and != operators compare the three fields by value, while Equals and
 * GetHashCode keep the inherited per-instance behaviour.
 */
using System;
using System.Runtime.CompilerServices;
namespace StructSerializer
{
    //Date Only format
    public class CDateOnlyShort:Serializer
    {
        [StructElement(Size=2,Description="שנה")]
        public int Year;        //year,yy
        [StructElement(Size = 2, Description = "חודש")]
        public int Month;      // month
        [StructElement(Size = 2, Description = "יום")]
        public int Day;        //day
        //CTOR
        public CDateOnlyShort()
        {
            // Month and day start at 1 and year 0 expands to 2000, so a default instance is the
            // valid date 1 January 2000.
            Year = 0; Month = 1; Day = 1;
        }

        public CDateOnlyShort(DateTime DT)
        {
            Year = DT.Year % 100; Month = DT.Month; Day = DT.Day;
        }
        public CDateOnlyShort(string S)
        {
            // Splits the number as yymmdd, so "240315" gives Day 15, Month 3 and Year 24. Text
            // that is not a number makes Convert.ToInt32 throw.
            int f = Convert.ToInt32(S); Day = f % 100; f /= 100; Month = f % 100; Year = f / 100;
        }
        public CDateOnlyShort(int D)
        {
            // Same yymmdd split as the string constructor, applied directly to D.
            Day = D % 100; D /= 100; Month = D % 100; Year = D / 100;
        }

        public CDateOnlyShort(CDateOnlyShort DT)
        {
            Year = DT.Year;
            Month = DT.Month; Day = DT.Day;
        }

        public object Date()
        {
            try
            {
                return new DateTime(Year > 80 ? Year + 1900 : Year + 2000, Month, Day);
            }
            catch
            {
                return Convert.DBNull;
            }
        }
        public static implicit operator CDateOnlyShort(DateTime D)
        {
            return new CDateOnlyShort(D);
        }

        public static implicit operator DateTime(CDateOnlyShort D)
        {
            // Throws where Date() would return DBNull, for example for month 13.
            object d1 = D.Date(); if (d1 is DateTime) return (DateTime)d1; else throw new Exception("Invalid Date");
        }

        /// <summary>
        /// Two nulls are equal; a null and a value are not.
        /// </summary>
        public static bool operator ==(CDateOnlyShort D1, CDateOnlyShort D2)
        {
            // Object.Equals tests for null without calling this operator again, which a plain ==
            // null here would do.
            if (Object.Equals(D1, null)) return Object.Equals(D2, null);
            if (Object.Equals(D2, null)) return false;
            if (D1.Year == D2.Year && D1.Month == D2.Month && D1.Day == D2.Day) return true;
            return false;
        }

        public static bool operator !=(CDateOnlyShort D1, CDateOnlyShort D2)
        {
            // Defined as the negation of ==, so its null handling matches.
            if (D1 == D2) return false; else return true;
        }

        public override bool Equals(object obj)
        {
            // Serializer does not override Equals, so unlike ==, Equals is true only for the same
            // instance, and GetHashCode agrees with that.
            return base.Equals(obj);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        /// <summary>
        /// Replaces the base class's accept-everything check with whether the fields make a real
        /// date.
        /// </summary>
        public override bool IsValid() { return Date() is DateTime; }
    }
}
