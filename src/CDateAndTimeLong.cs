/*
 * Extends the four-digit-year date record with two-character hour, minute and second fields.
 * Time() rebuilds a DateTime from all six fields and returns DBNull instead of throwing when they
 * do not form a valid moment, such as an hour of 24.
 */
using System;
using System.Runtime.CompilerServices;
namespace StructSerializer
{
    //Date and time format
    public class CDateAndTimeLong:CDateOnlyLong
    {
        [StructElement(Size = 2)]
        public int Hour;
        [StructElement(Size = 2)]
        public int Minute;
        [StructElement(Size = 2)]
        public int Second;

        public CDateAndTimeLong()
        {
            Hour = 0; Minute = 0; Second = 0;
        }

        public CDateAndTimeLong(DateTime DT)
            : base(DT)
        {
            Hour = DT.Hour; Minute = DT.Minute; Second = DT.Second;
        }

        public object Time()
        {
            try
            {
                return new DateTime(Year, Month, Day, Hour, Minute, Second, 0);
            }
            catch
            {
                return Convert.DBNull;
            }
        }
    }
}
