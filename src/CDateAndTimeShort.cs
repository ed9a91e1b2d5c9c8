/*
 * Adds two-character hour, minute and second fields to the two-digit-year date record. Time()
 * rebuilds a DateTime, sending a year above 80 to the 1900s and any other year to the 2000s, and
 * returns DBNull for invalid fields. The implicit conversion to DateTime throws in that case
 * instead.
 */
using System;
using System.Runtime.CompilerServices;
namespace StructSerializer
{
    //Date and time format
    public class CDateAndTimeShort:CDateOnlyShort
    {
        [StructElement(Size=2)]
        public int Hour;
        [StructElement(Size = 2)]
        public int Minute;
        [StructElement(Size = 2)]
        public int Second;

        public CDateAndTimeShort()
        {
            Hour = 0; Minute = 0; Second = 0; 
        }

        public CDateAndTimeShort(DateTime DT)
            : base(DT)
        {
            Hour = DT.Hour; Minute = DT.Minute; Second = DT.Second;
        }

        public CDateAndTimeShort(CDateAndTimeShort DT)
            : base((CDateOnlyShort)DT)
        {
            Hour = DT.Hour; Minute = DT.Minute; Second = DT.Second;
        }

        public object Time()
        {
            try
            {
                // Year 81 gives 1981, while year 80 gives 2080 because the test is strictly
                // greater than 80.
                return new DateTime(Year > 80 ? Year + 1900 : Year + 2000, Month, Day, Hour, Minute, Second, 0);
            }
            catch
            {
                return Convert.DBNull;
            }
        }

        public static implicit operator DateTime(CDateAndTimeShort T)
        {
            object t1 = T.Time(); if (t1 is DateTime) return (DateTime)t1; else throw new Exception("Invalid Time");
        }
    }
}
