/*
 * Exercises Serializer through xUnit: measuring records, filling fields from char lines at an
 * offset or with a date format, strict positional reads, visual-order Hebrew text, walking a line
 * field by field, writing and comparing arrays, the short and long date types, and the code page
 * from the app settings. Small helpers wrap the reflection calls so each test passes only an
 * object, a field name and text.
 */
using System;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Reflection;
using StructSerializer;
using Xunit;
namespace StructSerializer.Tests
{
    public class SerializerTests
    {
        /// <summary>
        /// Matches the Line layout exactly: 4+6+3+3+5+5+6+5+8 = 45 chars, with padded floats, a
        /// zero-led decimal and a yyyyMMdd date.
        /// </summary>
        const string LINE = "1234" + "123456" + "-12" + "255" + "  1.5" + " 2.25" + "012.50" + "Dana " + "20240315";

        static StructElementAttribute Attr(FieldInfo f)
        {
            return (StructElementAttribute)f.GetCustomAttributes(typeof(StructElementAttribute), false)[0];
        }

        /// <summary>
        /// Returns one error string per field in GetFields order, where null means success; a null
        /// line stays null through the ?. so the null-data path can be tested.
        /// </summary>
        static string[] Fill(object obj, string line, int index = 0, string format = null)
        {
            return obj.GetType().GetFields().Select(f => format == null
                ? Serializer.SetObjectData(line?.ToCharArray(), f.FieldType, obj, Attr(f), ref f, index)
                : Serializer.SetObjectData(line?.ToCharArray(), f.FieldType, obj, Attr(f), format, ref f, index)).ToArray();
        }

        static void Strict(object obj, string field, string data, int index = 0)
        {
            FieldInfo f = obj.GetType().GetField(field);
            Serializer.SetObjectDataByPosition(data.ToCharArray(), f.FieldType, obj, Attr(f), f, index);
        }

        /// <summary>
        /// Reads the whole string as one text field with the last flag set, which is the path that
        /// puts visual-order Hebrew back into reading order.
        /// </summary>
        static string Tandem(string visual)
        {
            var attr = new StructElementAttribute { Size = visual.Length };
            return Serializer.GetEnurableData<string>(visual.ToCharArray(), 0, visual.Length, typeof(string), attr, typeof(Strict).GetField("Text"), true);
        }

        [Fact]
        public void MeasuresRecordLayouts()
        {
            // 6 + 4x2 + 2x6 + 10 + 14 + 8 + 6 + 1 + 2x6 + 2x8
            Assert.Equal(93, Serializer.GetSize(typeof(Layout)));
            Assert.Equal(45, Serializer.GetSize(typeof(Line)));
            Assert.Equal(12, Serializer.GetSize(typeof(CDateAndTimeShort)));
            Assert.Equal(14, Serializer.GetSize(typeof(CDateAndTimeLong)));
            Assert.Equal(0, Serializer.GetSize(typeof(Strict)));
            Assert.Equal(6, Serializer.GetSizeOfField(typeof(Line).GetField("L")));
            Assert.Equal(0, Serializer.GetSizeOfField(typeof(Layout).GetField("NotInRecord")));
            // The expected results are the quotient of width by count when it divides exactly, as
            // 20/4 = 5, and 0 when it does not divide or the count is 0.
            Assert.Equal(5, Serializer.GetSizeOfArrayEntity(4, 20));
            Assert.Equal(0, Serializer.GetSizeOfArrayEntity(3, 20));
            Assert.Equal(0, Serializer.GetSizeOfArrayEntity(0, 20));
            Assert.Equal(15, Serializer.GetLoopPosition(3, 5));
        }

        [Fact]
        public void FillsEveryFieldTypeFromALine()
        {
            var r = new Line();
            // The two leading chars are skipped by passing index 2, so every Position is read
            // relative to it.
            Assert.All(Fill(r, "XX" + LINE, 2), Assert.Null);
            Assert.Equal((1234, 123456L, (short)-12, (byte)255), (r.I, r.L, r.S, r.B));
            Assert.Equal((1.5f, 2.25, 12.50m, "Dana ", new DateTime(2024, 3, 15)), (r.F, r.D, r.M, r.Name, r.When));

            var p = new Line();
            // Same columns, but the date at 37 is written day first and read with the ddMMyyyy
            // format passed to every field.
            Assert.All(Fill(p, LINE.Substring(0, 37) + "15032024", 0, "ddMMyyyy"), Assert.Null);
            Assert.Equal((12.50m, new DateTime(2024, 3, 15)), (p.M, p.When));
        }

        [Fact]
        public void FillReportsBadNumbersAndDatesAndNullData()
        {
            var r = new Line { I = 7 };
            // The letter in columns 0-3 makes the int fail without touching I, and the 8-char
            // 2024-3-1 is not yyyyMMdd, so the last field, When, fails too.
            string[] errors = Fill(r, "12a4" + LINE.Substring(4, 33) + "2024-3-1");
            Assert.NotNull(errors[0]);
            Assert.Equal(7, r.I);
            Assert.Null(errors[1]);
            Assert.NotNull(errors[8]);

            // An 8-column date holding a padded six-digit value is still read, as yyMMdd after
            // trimming.
            Fill(r, LINE.Substring(0, 37) + "  240315");
            Assert.Equal(new DateTime(2024, 3, 15), r.When);
            Fill(r, LINE.Substring(0, 37) + "        ");
            Assert.Equal(default(DateTime), r.When);

            // Null and empty input give the same message for every field.
            Assert.All(Fill(r, null).Concat(Fill(r, "")), e => Assert.Equal("SetObjectData error: reference of object is NULL", e));
        }

        [Fact]
        public void FillsOneFieldAtAnAbsolutePositionIncludingZero()
        {
            var r = new Line();
            FieldInfo i = typeof(Line).GetField("I"), m = typeof(Line).GetField("M");
            // The explicit position replaces the attribute's Position: 0 for I, and 3 for M, which
            // skips abc.
            Assert.Null(Serializer.SetObjectDataByPosition("0042xyz".ToCharArray(), typeof(int), r, Attr(i), ref i, 0));
            Assert.Null(Serializer.SetObjectDataByPosition("abc012.50".ToCharArray(), typeof(decimal), r, Attr(m), ref m, 3));
            Assert.Equal((42, 12.50m), (r.I, r.M));
            Assert.NotNull(Serializer.SetObjectDataByPosition("ab".ToCharArray(), typeof(int), r, Attr(i), ref i, 0));
        }

        [Fact]
        public void StrictReadFillsBlanksAndDropsTextAfterNul()
        {
            var s = new Strict { Number = 9 };
            foreach (string f in new[] { "Number", "Text", "Digits" }) Strict(s, f, "     ");
            // Blank strict input sets an int to 0, keeps a text field as spaces and fills an
            // IsNumeric string with zeros.
            Assert.Equal((0, "     ", "00000"), (s.Number, s.Text, s.Digits));

            // From index 2 the five chars read are '  42 ', which gives 42.
            Strict(s, "Number", "xx  42 ", 2);
            Strict(s, "Digits", " 1.50");
            Strict(s, "Amount", "012.50");
            Assert.Equal((42, " 1.50", 12.50m), (s.Number, s.Digits, s.Amount));
            var line = new Line();
            Strict(line, "B", "255");
            Assert.Equal((byte)255, line.B);
            Strict(s, "Text", "ABC  ");
            Assert.Equal("ABC  ", s.Text);
            Strict(s, "Text", "AB\0CD");
            Assert.Equal("AB", s.Text);
        }

        [Fact]
        public void StrictReadThrowsNamingFieldIndexAndText()
        {
            var s = new Strict();
            // From index 2 the five chars are 12a45, which is not numeric; the exception message
            // names the index, the field and the received text.
            Exception e = Assert.ThrowsAny<Exception>(() => Strict(s, "Digits", "..12a45", 2));
            Assert.Contains("Index element : 2", e.Message);
            Assert.Contains("FieldName : Digits", e.Message);
            Assert.Contains("Received data : 12a45", e.Message);
            // Data shorter than the field width also throws.
            e = Assert.ThrowsAny<Exception>(() => Strict(s, "Number", "1x"));
            Assert.Contains("FieldName : Number", e.Message);
        }

        [Fact]
        public void TandemReadPutsVisualHebrewInReadingOrder()
        {
            // The reversed Hebrew run is turned around and placed before the digits, which keep
            // their own order.
            Assert.Equal("יום12", Tandem("12םוי"));
            // 1487 and 1515 lie outside the Hebrew letters, so they stay with the digits.
            Assert.Equal("א\u05EB12", Tandem("\u05EB12א"));
            Assert.Equal("12abc", Tandem("12abc"));
            var s = new Strict();
            // A strict read without the flag leaves the visual order as it is.
            Strict(s, "Text", "12םוי");
            Assert.Equal("12םוי", s.Text);
        }

        [Fact]
        public void WalksALineFieldByField()
        {
            char[] data = "00042hello12345012.50".ToCharArray();
            int position = 0;
            Type t;
            // Each field is read at position, and position moves on by its width; the decimal
            // gives null and leaves position at 15 instead of 21.
            string[] read = typeof(Strict).GetFields().Select(f => Serializer.GetEntityData(data, ref position, f, out t)).ToArray();
            Assert.Equal(new[] { "00042", "hello", "12345", null }, read);
            Assert.Equal(15, position);

            FieldInfo text = typeof(Strict).GetField("Text");
            // Null data returns null, leaves position alone and logs the NullReferenceException
            // message as the last line of log.txt beside the program.
            Assert.Null(Serializer.GetEntityData(null, ref position, text, out t));
            Assert.Equal(15, position);
            string log = File.ReadAllLines(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "log.txt")).Last();
            Assert.EndsWith(new NullReferenceException().Message, log);
        }

        [Fact]
        public void WritesAStringArrayIntoAFixedWidth()
        {
            // Width 20 over three items gives 6 chars each, so the result is 18 chars, each item
            // padded with spaces.
            Assert.Equal("ab    cd    ef    ", Serializer.GetArrToString(new[] { "ab", "cd", "ef" }, 20));
            Assert.Equal("abcd", Serializer.GetArrToString(new[] { "abcdefgh" }, 4));
            // A null item becomes blanks, and a null array gives an empty string.
            Assert.Equal("    ", Serializer.GetArrToString(new string[] { null }, 4));
            Assert.Equal("", Serializer.GetArrToString(null, 4));
        }

        [Fact]
        public void ComparesArraysElementByElement()
        {
            // compare and Ch_Obj both return 0 for equal arrays and 1 for a differing element or
            // length.
            Assert.Equal(0, Serializer.compare(new[] { "a", "b" }, new[] { "a", "b" }));
            Assert.Equal(1, Serializer.compare(new[] { "a", "b" }, new[] { "a", "c" }));
            Assert.Equal(1, Serializer.compare(new[] { 1 }, new[] { 1, 2 }));
            Assert.Equal(0, Serializer.Ch_Obj(new[] { 1, 2 }, new[] { 1, 2 }));
            Assert.Equal(1, Serializer.Ch_Obj(new[] { 1, 2 }, new[] { 2, 1 }));
            Assert.Equal(1, Serializer.Ch_Obj(new[] { 1, 2 }, new[] { 1 }));
        }

        [Fact]
        public void ShortDatesReadYyMMddWithThe81Pivot()
        {
            Assert.Equal(new DateTime(2024, 3, 15), new CDateOnlyShort("240315").Date());
            // 81 reads as 1981, while 80 and 24 read as 2080 and 2024.
            Assert.Equal(new DateTime(1981, 1, 1), new CDateOnlyShort(810101).Date());
            Assert.Equal(new DateTime(2080, 12, 31), new CDateOnlyShort(801231).Date());
            CDateOnlyShort d = new DateTime(2024, 3, 15);
            Assert.Equal(new DateTime(2024, 3, 15), (DateTime)d);
            Assert.True(d.IsValid());

            // February 31 is invalid: Date gives DBNull.Value, IsValid is false and the cast to
            // DateTime throws.
            var bad = new CDateOnlyShort(240231);
            Assert.Equal(DBNull.Value, bad.Date());
            Assert.False(bad.IsValid());
            Assert.ThrowsAny<Exception>(() => (DateTime)bad);

            var t = new CDateAndTimeShort(new DateTime(1999, 12, 31, 23, 59, 58));
            Assert.Equal(new DateTime(1999, 12, 31, 23, 59, 58), (DateTime)t);
            // An hour of 24 makes Time give DBNull.Value and the cast throw.
            t.Hour = 24;
            Assert.Equal(DBNull.Value, t.Time());
            Assert.ThrowsAny<Exception>(() => (DateTime)t);
        }

        [Fact]
        public void ShortDatesCompareByValueAndNull()
        {
            CDateOnlyShort a = new CDateOnlyShort(240315), b = new CDateOnlyShort("240315"), none = null;
            // Equality compares values, not references, and a null instance equals only null.
            Assert.True(a == b);
            Assert.False(a != b);
            Assert.True(a != new CDateOnlyShort(240316));
            Assert.True(none == null);
            Assert.False(none != null);
            Assert.False(a == null);
            Assert.True(none != a);
        }

        [Fact]
        public void LongDatesUseTheFourDigitYear()
        {
            var when = new DateTime(2024, 3, 15, 10, 20, 30);
            Assert.Equal(when, new CDateAndTimeLong(when).Time());
            Assert.Equal(when.Date, new CDateOnlyLong(when).Date());
            Assert.Equal(DBNull.Value, new CDateOnlyLong().Date());
            Assert.Equal(DBNull.Value, new CDateAndTimeLong().Time());
            Assert.Equal(DBNull.Value, new CDateOnlyLong { Year = 2024, Month = 4, Day = 31 }.Date());
            // Equals against a DateTime compares the date only, so an hour later still matches but
            // a day later does not.
            Assert.True(new CDateOnlyLong(when).Equals(when.AddHours(1)));
            Assert.False(new CDateOnlyLong(when).Equals(when.AddDays(1)));
        }

        [Fact]
        public void ReadsTheCodePageFromTheAppSettings()
        {
            Configuration config = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);
            // Rewrites the encoding setting in the test executable's config file: a number is read
            // as given, non-numeric text falls back to 1255 and a missing key gives 0.
            foreach (var (value, expected) in new[] { ("1252", 1252), ("abc", 1255), (null, 0) })
            {
                config.AppSettings.Settings.Remove("encoding");
                if (value != null) config.AppSettings.Settings.Add("encoding", value);
                config.Save();
                ConfigurationManager.RefreshSection("appSettings");
                Assert.Equal(expected, Serializer.encoding);
            }
        }
    }
}
