/*
 * Holds a calendar date as a four-character year plus a two-character month and day for the struct
 * serializer. It is built from a DateTime or copied from another instance. Date() returns the
 * DateTime, or DBNull when the fields form no valid date.
 */
using System;
using System.Runtime.CompilerServices;
namespace StructSerializer
{
    //Date Only format
    public class CDateOnlyLong:Serializer
    {
        [StructElement(Size=4)]
        public int Year;
        [StructElement(Size = 2)]
        public int Month;
        [StructElement(Size = 2)]
        public int Day;

        public CDateOnlyLong()
        {
            // All three fields start at zero, so Date() on a default instance returns DBNull.
            Year = 0; Month = 0; Day = 0;
        }

        /// <summary>
        /// Compares only year, month and day, so the time part of DT is ignored.
        /// </summary>
        public bool Equals(DateTime DT)
        {
            return Year == DT.Year && Month == DT.Month && Day == DT.Day;
        }

        public CDateOnlyLong(DateTime DT)
        {
            Year = DT.Year; Month = DT.Month; Day = DT.Day;
        }

        public CDateOnlyLong(CDateOnlyLong DT)
        {
            Year = DT.Year; Month = DT.Month; Day = DT.Day;
        }

        public object Date()
        {
            try
            {
                return new DateTime(Year, Month, Day);
            }
            catch
            {
                return Convert.DBNull;
            }
        }
    }
}
