/*
 * Reads a fixed-width record file line by line, fills a Payment from each line's chars through
 * reflection over the StructElement attributes, and prints either the first field error or the
 * parsed values. Name goes through the strict positional reader with its extra flag set, and every
 * other field goes through SetObjectData, where a non-null string marks failure; once one field
 * fails, the ?? skips filling the rest.
 */
using System;
using System.IO;
using System.Reflection;
using StructSerializer;

[assembly: SupportsStructSerializer]

namespace StructSerializer.Example
{
    public class Payment : Serializer
    {
        /// <summary>
        /// The four Position and Size pairs tile columns 0 to 30 with no gap, so each line is
        /// expected to hold 31 chars.
        /// </summary>
        [StructElement(Position = 0, Size = 10)] public string Name;
        [StructElement(Position = 10, Size = 5)] public int Id;
        [StructElement(Position = 15, Size = 8)] public decimal Amount;
        [StructElement(Position = 23, Size = 8)] public DateTime Paid;
    }

    public static class Program
    {
        public static int Main(string[] args)
        {
            if (args.Length != 1)
            {
                Console.Error.WriteLine("usage: example RECORD_FILE");
                return 1;
            }
            Console.WriteLine("record width: " + Serializer.GetSize(typeof(Payment)));
            Console.WriteLine("code page: " + Serializer.encoding);
            foreach (string line in File.ReadAllLines(args[0]))
            {
                char[] data = line.ToCharArray();
                var record = new Payment();
                string error = null;
                foreach (FieldInfo field in typeof(Payment).GetFields())
                {
                    // A foreach variable cannot be passed by ref, so the field is copied into a
                    // local for SetObjectData.
                    FieldInfo f = field;
                    var attr = (StructElementAttribute)f.GetCustomAttributes(typeof(StructElementAttribute), false)[0];
                    // The name is read strictly, so a Hebrew name stored in visual order comes back in reading order.
                    if (f.Name == "Name") Serializer.SetObjectDataByPosition(data, f.FieldType, record, attr, f, attr.Position, true);
                    else error = error ?? Serializer.SetObjectData(data, f.FieldType, record, attr, ref f);
                }
                Console.WriteLine(error != null ? "error: " + error : record.Name.Trim() + " | " + record.Id + " | " + record.Amount + " | " + record.Paid.ToString("yyyy-MM-dd"));
            }
            return 0;
        }
    }
}
