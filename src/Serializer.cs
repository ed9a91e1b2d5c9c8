/*
 * Static helpers that read fixed-width text fields out of a char buffer into object fields through
 * reflection. StructElement attributes supply each field's position and size. The SetObjectData
 * variants cut a slice of the buffer, convert it to the field's declared type and store it with
 * FieldInfo.SetValue, returning an error message rather than throwing. The FieldInfo-returning
 * SetObjectDataByPosition goes through the typed GetEnurableData and throws on failure. GetSize
 * totals a record's width by walking its attributed members recursively.
 */
using System;
using System.Reflection;
using System.Text;
using System.Runtime.CompilerServices;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using PRUtility;
using System.Configuration;
namespace StructSerializer
{
    /// <summary>
    /// GetSize reads this class-level attribute with inheritance on, so derived records are
    /// measured; a type without it measures 0.
    /// </summary>
    [StructElement()]
    public class Serializer
    {
        /// <summary>
        /// Reads the "encoding" app setting and converts it to an integer on every get, stores it
        /// in enc and returns it. A value that cannot be converted makes the getter use 1255
        /// instead.
        /// </summary>
        public static int encoding
        {
            get
            {
                try
                {
                    enc = Convert.ToInt32(ConfigurationManager.AppSettings["encoding"]);
                }
                catch
                {
                    enc = 1255;
                }

                return enc;
            }
        }
        /// <summary>
        /// Holds the value most recently computed by the encoding getter.
        /// </summary>
        static int enc= 1255;
        //constructors
        public Serializer()
        {

        }
        /// <summary>
        /// Default record check, which accepts everything; CDateOnlyShort overrides it.
        /// </summary>
        public virtual bool IsValid() { return true; }

        /// <summary>
        /// Divides an array's total width evenly among its occurrences: 12 over 3 gives 4, and 10
        /// over 3 gives 0 because it does not divide. When occurs is 0, the division throws and the
        /// catch also returns 0.
        /// </summary>
        public static int GetSizeOfArrayEntity(int occurs, int arraySize)
        {
            try
            {
                if (arraySize % occurs > 0) return 0;
                else return arraySize / occurs;
            }
            catch
            {
                return 0;
            }
        }

        public static IEnumerable GetReadData(char[] str_t, int Position, int Size)
        {
            try
            {
                // Returns a deferred query over the chars whose index lies in [Position,
                // Position+Size). Indexes past the end simply yield nothing, so a short array
                // gives fewer chars.
                return str_t.Where((r, index) => index >= Position && index < Position + Size);
            }
            catch
            {

            }
            return null;
        }

        /// <summary>
        /// Concatenates the chars of the window [Position, Position+Size), so "ABCDEF" with
        /// Position 2 and Size 3 gives "CDE". A window lying wholly outside the array gives an
        /// empty string.
        /// </summary>
        public static string GetEnurableData(char[] str_t, int Position, int Size)
        {
            string str = "";
            Func<char[], int, int, IEnumerable<char>> GetReadData = (tr_t, p, s) =>
            {
                try
                {
                    return str_t.Where((r, index) => index >= Position && index < Position + Size);
                }
                catch
                {

                }
                return null;
            };
            foreach (var c in GetReadData(str_t, Position, Size)) str += c.ToString();
            return str;
        }

        /// <summary>
        /// Sets T to the field's declared type and returns the StructElement attributes declared
        /// directly on f, with inheritance off. A member that is neither a field nor a property
        /// gives null and leaves T null.
        /// </summary>
        public static object[] GetAttributeData(FieldInfo f, out Type T)
        {
            T = null;
            try
            {
                if (f.MemberType != MemberTypes.Field && f.MemberType != MemberTypes.Property) return null;

                if (f.MemberType == MemberTypes.Field) T = f.FieldType;
                else if (f.MemberType == MemberTypes.Property) T = f.GetType();
                return f.GetCustomAttributes(typeof(StructElementAttribute), false);
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Reads string or primitive fields in sequence. It takes Size chars at Position for the
        /// first StructElement attribute and advances Position by that Size, so Position 0 with
        /// Size 4 reads chars 0 to 3 and leaves Position at 4. Other types, or fields without the
        /// attribute, return null and leave Position unchanged. An exception's message is passed to
        /// Helper.WriteLog, and the method returns null.
        /// </summary>
        public static string GetEntityData(char[] str_t, ref int Position, FieldInfo f, out Type T)
        {
            T = null;
            string str = "";
            try
            {
                object[] attrs = GetAttributeData(f, out T);
                if (attrs != null)
                {
                    foreach (Attribute attr in attrs)
                    {
                        StructElementAttribute element = attr as StructElementAttribute;
                        if (element == null)
                        {
                            continue;
                        }
                        if (T == typeof(string) || T.IsPrimitive)
                        {
                            str = GetEnurableData(str_t, Position, element.Size);
                            Position += element.Size; return str;
                        }
                    }
                }
            }catch(Exception e)
            {
                Helper.WriteLog(e.Message);
            }
            return null;
        }

        /// <summary>
        /// Start offset of the zero-based Occur-th entry among fixed-size entries: occurrence 3
        /// with size 5 starts 15 chars in.
        /// </summary>
        public static int GetLoopPosition(int Occur, int Size)
        {
            return Occur * Size;
        }

        /// <summary>
        /// Returns 0 when both arrays have the same length and every pair of items is equal under
        /// the default comparer, otherwise 1. It never returns a negative value, so it reports
        /// equality, not order.
        /// </summary>
        public static int compare<T>(T[] t1, T[] t2)
        {
            if (t1.Length != t2.Length) return 1;
            for (int i = 0; i < t1.Length; i++)
            {
                if (!EqualityComparer<T>.Default.Equals(t1[i], t2[i])) return 1;
            }
            return 0;
        }

        /// <summary>
        /// Returns f's declared field type, or null when f is null.
        /// </summary>
        public static Type GetFieldType(FieldInfo f)
        {
            if (f == null) return null;
            Type elementType = null;
            if (f.MemberType == MemberTypes.Field) elementType = f.FieldType;
            else elementType = f.GetType();
            return elementType;
        }
        /// <summary>
        /// Returns the Size of the first StructElement attribute declared on the field; the Size
        /// getter makes this at least 1. A null field, or a field without the attribute, gives 0.
        /// </summary>
        public static int GetSizeOfField(FieldInfo nextField)
        {
            try
            {
                if (nextField != null)
                {
                    object[] Attributes = nextField.GetCustomAttributes(typeof (StructElementAttribute), false);
                    if (Attributes != null && Attributes.Length > 0)
                    {
                        foreach (Attribute attr in Attributes)
                        {
                            StructElementAttribute element = attr as StructElementAttribute;
                            if (element == null)
                            {
                                continue;
                            }
                            return element.Size;
                        }
                    }

                }
            }
            catch
            {
            }
            return 0;
        }
        /// <summary>
        /// Puts the strings end to end in slots of equal size, each passed to Helper.GetFormatData
        /// with that size. LENGTH 12 over 3 strings gives 4-char slots; integer division drops any
        /// remainder, so LENGTH 10 still gives 3-char slots. A null or empty array gives "".
        /// </summary>
        public static string GetArrToString(string[] arr, int LENGTH)
        {
            StringBuilder strB = new StringBuilder();
            if (arr != null && arr.Length > 0)
            {
                int sizeElement = LENGTH / arr.Length;
                for (int i = 0; i < arr.Length; i++)
                {
                    strB.Append(Helper.GetFormatData(arr[i], sizeElement, true, true));
                }
            }
            return strB.ToString();
        }

        /// <summary>
        /// Gives the same 0-or-1 result as compare, but matches items with CompareTo instead of the
        /// default equality comparer.
        /// </summary>
        public static int Ch_Obj<T>(T[] P1, T[] P2) where T : IComparable<T>
        {
            if (P1.Length != P2.Length) return 1;
            for (int i = 0; i < P1.Length; i++)
            {
                if (P1[i].CompareTo(P2[i]) != 0) return 1;
            }
            return 0;
        }
        /// <summary>
        /// Reads attr.Size chars at attr.Position + INDEX_POSITION, converts them to T and stores
        /// the value in field on obj. It returns null on success or the exception's message on
        /// failure, so callers check the returned string rather than catch. DateTime fields are
        /// parsed with the caller's DT_PRED, not attr.DateTimeFormat.
        /// </summary>
        public static string SetObjectData(char[] data, Type T, object obj, StructElementAttribute attr, string DT_PRED, ref FieldInfo field, int INDEX_POSITION = 0)
        {
            // A null argument or an empty buffer returns the error text before anything is read.
            if (data != null && data.Length > 0 && T != null && obj != null && attr != null && field != null) { }
            else return "SetObjectData error: reference of object is NULL";
            try
            {
                // Types not listed leave the field unchanged and still return null.
                if (T.IsPrimitive || T == typeof(decimal))
                {
                    // With attr.Position 10, INDEX_POSITION 6 and Size 4, chars 16 to 19 are
                    // parsed. Letters or an empty slice make Convert throw, and the message is
                    // returned. A float is parsed as a double and then narrowed.
                    if (T == typeof(int)) field.SetValue(obj, Convert.ToInt32(Serializer.GetEnurableData(data, attr.Position + INDEX_POSITION, attr.Size)));
                    else if (T == typeof(long)) field.SetValue(obj, Convert.ToInt64(Serializer.GetEnurableData(data, attr.Position + INDEX_POSITION, attr.Size)));
                    else if (T == typeof(short)) field.SetValue(obj, Convert.ToInt16(Serializer.GetEnurableData(data, attr.Position + INDEX_POSITION, attr.Size)));
                    else if (T == typeof(byte)) field.SetValue(obj, Convert.ToByte(Serializer.GetEnurableData(data, attr.Position + INDEX_POSITION, attr.Size)));
                    else if (T == typeof(float)) field.SetValue(obj, (float)Convert.ToDouble(Serializer.GetEnurableData(data, attr.Position + INDEX_POSITION, attr.Size)));
                    else if (T == typeof(double)) field.SetValue(obj, Convert.ToDouble(Serializer.GetEnurableData(data, attr.Position + INDEX_POSITION, attr.Size)));
                    else if (T == typeof(decimal)) field.SetValue(obj, Convert.ToDecimal(Serializer.GetEnurableData(data, attr.Position + INDEX_POSITION, attr.Size)));
                }
                else if (T == typeof(string)) field.SetValue(obj, Serializer.GetEnurableData(data, attr.Position + INDEX_POSITION, attr.Size));
                else if (T == typeof(System.DateTime)) field.SetValue(obj, Helper.GetShortDate(Serializer.GetEnurableData(data, attr.Position + INDEX_POSITION, attr.Size), DT_PRED));

            }
            catch (Exception e)
            {
                return e.Message;
            }
            return null;
        }

        /// <summary>
        /// Same steps as the overload above, except that DateTime fields use attr.DateTimeFormat,
        /// which reads as "N" when unset.
        /// </summary>
        public static string SetObjectData(char[] data, Type T, object obj, StructElementAttribute attr, ref FieldInfo field, int INDEX_POSITION = 0)
        {
            if (data != null && data.Length > 0 && T != null && obj != null && attr != null && field != null) { }
            else return "SetObjectData error: reference of object is NULL";
            try
            {
                if (T.IsPrimitive || T == typeof(decimal))
                {
                    if (T == typeof(int)) field.SetValue(obj, Convert.ToInt32(Serializer.GetEnurableData(data, attr.Position + INDEX_POSITION, attr.Size)));
                    else if (T == typeof(long)) field.SetValue(obj, Convert.ToInt64(Serializer.GetEnurableData(data, attr.Position + INDEX_POSITION, attr.Size)));
                    else if (T == typeof(short)) field.SetValue(obj, Convert.ToInt16(Serializer.GetEnurableData(data, attr.Position + INDEX_POSITION, attr.Size)));
                    else if (T == typeof(byte)) field.SetValue(obj, Convert.ToByte(Serializer.GetEnurableData(data, attr.Position + INDEX_POSITION, attr.Size)));
                    else if (T == typeof(float)) field.SetValue(obj, (float)Convert.ToDouble(Serializer.GetEnurableData(data, attr.Position + INDEX_POSITION, attr.Size)));
                    else if (T == typeof(double)) field.SetValue(obj, Convert.ToDouble(Serializer.GetEnurableData(data, attr.Position + INDEX_POSITION, attr.Size)));
                    else if (T == typeof(decimal)) field.SetValue(obj, Convert.ToDecimal(Serializer.GetEnurableData(data, attr.Position + INDEX_POSITION, attr.Size)));
                }
                else if (T == typeof(string)) field.SetValue(obj, Serializer.GetEnurableData(data, attr.Position + INDEX_POSITION, attr.Size));
                else if (T == typeof(System.DateTime)) field.SetValue(obj, Helper.GetShortDate(Serializer.GetEnurableData(data, attr.Position + INDEX_POSITION, attr.Size), attr.DateTimeFormat));

            }
            catch (Exception e)
            {
                return e.Message;
            }
            return null;
        }
        /// <summary>
        /// Reads at the absolute INDEX_POSITION, 0 included, and ignores attr.Position.
        /// </summary>
        public static string SetObjectDataByPosition(char[] data, Type T, object obj, StructElementAttribute attr, ref FieldInfo field, int INDEX_POSITION)
        {
            // Unlike the overloads above, this check also rejects a negative INDEX_POSITION,
            // returning the same message.
            if (data != null && data.Length > 0 && T != null && obj != null && attr != null && field != null && INDEX_POSITION >= 0) { }
            else return "SetObjectData error: reference of object is NULL";
            try
            {
                if (T.IsPrimitive || T == typeof(decimal))
                {
                    if (T == typeof(int)) field.SetValue(obj, Convert.ToInt32(Serializer.GetEnurableData(data, INDEX_POSITION, attr.Size)));
                    else if (T == typeof(long)) field.SetValue(obj, Convert.ToInt64(Serializer.GetEnurableData(data, INDEX_POSITION, attr.Size)));
                    else if (T == typeof(short)) field.SetValue(obj, Convert.ToInt16(Serializer.GetEnurableData(data, INDEX_POSITION, attr.Size)));
                    else if (T == typeof(byte)) field.SetValue(obj, Convert.ToByte(Serializer.GetEnurableData(data, INDEX_POSITION, attr.Size)));
                    else if (T == typeof(float)) field.SetValue(obj, (float)Convert.ToDouble(Serializer.GetEnurableData(data, INDEX_POSITION, attr.Size)));
                    else if (T == typeof(double)) field.SetValue(obj, Convert.ToDouble(Serializer.GetEnurableData(data, INDEX_POSITION, attr.Size)));
                    else if (T == typeof(decimal)) field.SetValue(obj, Convert.ToDecimal(Serializer.GetEnurableData(data, INDEX_POSITION, attr.Size)));
                }
                else if (T == typeof(string)) field.SetValue(obj, Serializer.GetEnurableData(data, INDEX_POSITION, attr.Size));
                else if (T == typeof(System.DateTime)) field.SetValue(obj, Helper.GetShortDate(Serializer.GetEnurableData(data, INDEX_POSITION, attr.Size), attr.DateTimeFormat));

            }
            catch (Exception e)
            {
                return e.Message;
            }
            return null;
        }
        /// <summary>
        /// Returns true as soon as one letter lies strictly between HEBREW_MIN and HEBREW_MAX.
        /// Chars that are not letters never count.
        /// </summary>
        private static bool IsHebrew(string data)
        {
            if (string.IsNullOrEmpty(data)) return false;
            try
            {
                for (int j = 0; j < data.Length; j++)
                {
                    if (char.IsLetter(data[j]) && (data[j] > (int)ASCI_DATA.HEBREW_MIN && data[j] < (int)ASCI_DATA.HEBREW_MAX)) return true;
                }
            }
            catch
            {
            }
            return false;
        }
        /// <summary>
        /// Reverses the char order; null or empty input comes back as is.
        /// </summary>
        private static string ReverseText(string data)
        {
            if (string.IsNullOrEmpty(data)) return data;
            try
            {
                char[] carr = data.ToCharArray();
                Array.Reverse(carr);
                return new string(carr);
            }
            catch
            {
                return data;
            }
        }
        /// <summary>
        /// Reverses a string from stored order into display order. It scans from the last char to
        /// the first and gathers runs of in-range chars and runs of all other chars. In-range runs
        /// come out reversed, other runs keep their left-to-right order, and the sequence of runs
        /// is reversed. With H and K as in-range chars, "HK 12" becomes " 12KH".
        /// </summary>
        private static string ToReadingOrder(string data)
        {
            if (string.IsNullOrEmpty(data)) return data;
            var hebrewRun = "";
            var otherRun = "";
            try
            {
                StringBuilder b = new StringBuilder();
                for (int i = data.Length - 1; i >= 0; i--)
                {
                    // Spaces, digits and punctuation fall outside the open range and join the
                    // other run; letters are not checked here.
                    if (data[i] <= (int)ASCI_DATA.HEBREW_MIN || data[i] >= (int)ASCI_DATA.HEBREW_MAX)
                    {
                        otherRun += data[i].ToString();
                        if (!string.IsNullOrEmpty(hebrewRun))
                        {
                            b.Append(hebrewRun); hebrewRun = "";
                        }
                    }
                    else
                    {
                        hebrewRun += data[i].ToString();
                        if (!string.IsNullOrEmpty(otherRun))
                        {
                            // The other run was gathered backwards, so it is reversed back to
                            // written order before it is appended.
                            b.Append(ReverseText(otherRun)); otherRun = "";
                        }
                    }
                }
                // Whatever runs are still open once the scan reaches the first char are appended
                // last.
                if (!string.IsNullOrEmpty(otherRun)) b.Append(ReverseText(otherRun));
                if (!string.IsNullOrEmpty(hebrewRun))
                {
                    b.Append(hebrewRun);
                }
                return b.ToString();
            }
            catch { }
            return data;
        }
        /// <summary>
        /// Copies Size chars from Position, where Array.Copy throws if the window runs past Data,
        /// and converts them according to ELEMENT_TYPE. An all-blank slice gives Size zeros for a
        /// numeric string, Size spaces for any other string, and default(TValue) for every other
        /// type, so a blank int reads as 0.
        /// </summary>
        public static TValue GetEnurableData<TValue>(char[] Data, int Position, int Size, Type ELEMENT_TYPE, StructElementAttribute attr, FieldInfo field, bool IS_TANDEM=false)
        {

            char[] CH_DST = new char[Size];
            Array.Copy(Data, Position, CH_DST, 0, Size);
            string DST = new string(CH_DST);
            Object OBJ = null;
            if (string.IsNullOrWhiteSpace(DST))
            {
                if (ELEMENT_TYPE == typeof(string))
                {

                    if (attr.IsNumeric) OBJ = new string('0', Size);
                    else OBJ = new string(' ', Size);
                    return (TValue)OBJ;
                }
                return default(TValue);
            }
            
            // Text from the first NUL onward is dropped, so "12\0\0" becomes "12".
            int f = DST.IndexOf('\0');
            if (f >= 0) DST = DST.Substring(0, f);

            if (ELEMENT_TYPE == typeof(string))
            {
                // A numeric-flagged string must pass Helper.IsNumericType and is kept unchanged;
                // otherwise an ArgumentException names the field.
                if (attr.IsNumeric)
                {
                    if (Helper.IsNumericType(DST)) OBJ = DST;
                    else throw new ArgumentException("Element " + field.Name + " Typeof String is not NUMERIC!");
                }
                else if (IS_TANDEM && IsHebrew(DST))
                {
                    // Reordering happens only when IS_TANDEM is set and the text contains at least
                    // one Hebrew letter.
                    DST = ToReadingOrder(DST);
                    OBJ = DST;
                }
                else OBJ = DST;
            }
            else if (ELEMENT_TYPE == typeof(System.DateTime))
            {
                // DateTime values are returned as the raw string, and callers parse them with
                // Helper.GetShortDate.
                OBJ = DST;
            }
            else
                if (ELEMENT_TYPE == typeof(int))
                {
                    OBJ = Convert.ToInt32(DST);

                }
                else if (ELEMENT_TYPE == typeof(short))
                {
                    OBJ = Convert.ToInt16(DST);
                }
                else if (ELEMENT_TYPE == typeof(long))
                {
                    OBJ = Convert.ToInt64(DST);
                }
                else if (ELEMENT_TYPE == typeof(byte))
                {
                    OBJ = Convert.ToByte(DST);
                }
                else if (ELEMENT_TYPE == typeof(float))
                {
                    OBJ = (float)Convert.ToDouble(DST);
                }
                else if (ELEMENT_TYPE == typeof(double))
                {
                    OBJ = Convert.ToDouble(DST);
                }
                else if (ELEMENT_TYPE == typeof(decimal))
                {
                    OBJ = Convert.ToDecimal(DST);
                }
            // The cast unboxes OBJ, so TValue must match the type chosen above; the caller below
            // pairs each ELEMENT_TYPE with its TValue.
            return (TValue)OBJ;
        }
        /// <summary>
        /// Reads attr.Size chars at the absolute INDEX_POSITION through the typed GetEnurableData,
        /// stores the converted value in field on obj and returns field. Types not listed leave the
        /// field unchanged. Any failure is rethrown as a new exception, so a bad record stops the
        /// caller instead of producing a message.
        /// </summary>
        public static FieldInfo SetObjectDataByPosition(char[] data, Type ELEMENT_TYPE, object obj, StructElementAttribute attr, FieldInfo field, int INDEX_POSITION, bool IS_TANDEM=false)
        {

            char[] arr = new char[attr.Size];
            string temp = string.Empty;
            try
            {



                // This copy captures the raw text for the error message, and it is the first step
                // to throw when the window runs past the buffer.
                Array.Copy(data, INDEX_POSITION, arr, 0, attr.Size);
                temp = new string(arr);

                if (ELEMENT_TYPE.IsPrimitive || ELEMENT_TYPE == typeof(decimal))
                {
                    if (ELEMENT_TYPE == typeof(int))
                    {
                        field.SetValue(obj, GetEnurableData<int>(data, INDEX_POSITION, attr.Size, ELEMENT_TYPE, attr,field,IS_TANDEM));
                    }
                    else if (ELEMENT_TYPE == typeof(long))
                    {
                        field.SetValue(obj, GetEnurableData<Int64>(data, INDEX_POSITION, attr.Size, ELEMENT_TYPE, attr,field,IS_TANDEM));
                    }
                    else if (ELEMENT_TYPE == typeof(short))
                    {
                        field.SetValue(obj, GetEnurableData<short>(data, INDEX_POSITION, attr.Size, ELEMENT_TYPE, attr, field, IS_TANDEM));
                    }
                    else if (ELEMENT_TYPE == typeof(byte))
                    {
                        field.SetValue(obj, GetEnurableData<byte>(data, INDEX_POSITION, attr.Size, ELEMENT_TYPE, attr, field, IS_TANDEM));
                    }
                    else if (ELEMENT_TYPE == typeof(float))
                    {
                        field.SetValue(obj, GetEnurableData<float>(data, INDEX_POSITION, attr.Size, ELEMENT_TYPE, attr, field, IS_TANDEM));
                    }
                    else if (ELEMENT_TYPE == typeof(double))
                    {
                        field.SetValue(obj, GetEnurableData<double>(data, INDEX_POSITION, attr.Size, ELEMENT_TYPE, attr, field, IS_TANDEM));
                    }
                    else if (ELEMENT_TYPE == typeof(decimal))
                    {
                        field.SetValue(obj, GetEnurableData<decimal>(data, INDEX_POSITION, attr.Size, ELEMENT_TYPE, attr, field, IS_TANDEM));
                    }
                }
                else
                if (ELEMENT_TYPE == typeof(string))
                {
                    field.SetValue(obj, GetEnurableData<string>(data, INDEX_POSITION, attr.Size, ELEMENT_TYPE, attr, field,IS_TANDEM));
                }
                else
                    if (ELEMENT_TYPE == typeof(DateTime))
                    {
                        // A blank DateTime slice reads as a null string before Helper.GetShortDate
                        // parses it with attr.DateTimeFormat.
                        field.SetValue(obj, Helper.GetShortDate(GetEnurableData<string>(data, INDEX_POSITION, attr.Size, ELEMENT_TYPE, attr, field, IS_TANDEM), attr.DateTimeFormat));
                    }

            }
            catch (Exception e)
            {

                // The message names the offset, the declaring type, the field, its type and the
                // raw text. Only the inner exception's message is kept, not the exception itself.
                throw new Exception("Index element : " + INDEX_POSITION.ToString() + ",Name of Object : " + field.ReflectedType.FullName + ", FieldName : " + field.Name + ", FieldType : " + ELEMENT_TYPE.Name + ", Received data : " + temp + ", Exception : " + e.Message);
            }
            return field;
        }
        
  
  

        /// <summary>
        /// Sums the character widths of T's public attributed fields and properties, recursing into
        /// nested record types. Constants and static fields are skipped, members without the
        /// attribute add nothing, and only each member's first StructElement attribute counts.
        /// </summary>
        public static int GetSize(Type T)
        {
            if (T.GetCustomAttributes(typeof(StructElementAttribute), true).Length == 0) return 0;
            int SIZE = 0;
            MemberInfo[] Members = T.GetMembers();
            foreach (MemberInfo it in Members)
            {
                if (it.MemberType != MemberTypes.Field && it.MemberType != MemberTypes.Property)
                {
                    continue;
                }
                Type FT;
                if (it.MemberType == MemberTypes.Field)
                {
                    if (((FieldInfo)it).IsLiteral || ((FieldInfo)it).IsStatic)
                    {
                        continue;
                    }
                    FT = ((FieldInfo)it).FieldType;
                }
                else if (it.MemberType == MemberTypes.Property) FT = ((PropertyInfo)it).PropertyType;
                else continue;

                StructElementAttribute[] attrs = (StructElementAttribute[])it.GetCustomAttributes(typeof(StructElementAttribute), true);
                if (attrs.Length == 0) { }
                else
                {
                    // An array multiplies MaxOccurs when it is positive, otherwise Occurs, by the
                    // element width. Primitive, enum, DateTime or decimal elements use Size, and
                    // other elements use their own GetSize. For example, MaxOccurs 3 with Size 4
                    // adds 12.
                    if (FT.IsArray)
                    {
                        if (attrs[0].MaxOccurs > 0)
                        {
                            if (FT.GetElementType().IsPrimitive || FT.GetElementType().IsEnum || FT.GetElementType() == typeof(DateTime) || FT.GetElementType() == typeof(decimal))
                                SIZE += (attrs[0].MaxOccurs) * (attrs[0].Size);
                            else SIZE += attrs[0].MaxOccurs * GetSize(FT.GetElementType());
                        }
                        else
                        {
                            if (FT.GetElementType().IsPrimitive || FT.GetElementType().IsEnum || FT.GetElementType() == typeof(DateTime) || FT.GetElementType() == typeof(decimal))
                                SIZE += attrs[0].Occurs * attrs[0].Size;
                            else SIZE += (attrs[0].Occurs) * GetSize(FT.GetElementType());
                        }
                    }
                    else
                        if (attrs[0].MaxSize > 0)
                        {
                            // For a member that is not an array, a positive MaxSize is used as the
                            // width even when the member is a nested record.
                            SIZE += attrs[0].MaxSize;
                        }
                        else
                        {
                            // Scalar types use Size, which is at least 1 even when unset. Any
                            // other type is measured as a nested record, which adds 0 unless it
                            // carries the class-level attribute.
                            if ((FT.IsPrimitive) || (FT == typeof(string)) || (FT.IsEnum) || (FT == typeof(object)) || (FT == typeof(DateTime)) || (FT == typeof(decimal)))
                                SIZE += attrs[0].Size;
                            else
                                SIZE += GetSize(FT);
                        }
                }
            }
            return SIZE;
        }
    }
}
