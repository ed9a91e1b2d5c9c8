/*
 * Describes how a field, property or whole record maps onto a fixed-width character layout: where
 * it starts, how wide it is, how many times it repeats and how its text is treated. The serializer
 * reads Position, Size, Occurs, MaxOccurs, MaxSize, IsNumeric and DateTimeFormat. Several getters
 * substitute a default when a value is unset.
 */
using System;
namespace StructSerializer
{
    /// <summary>
    /// A member may carry several of these attributes, but GetSize and GetSizeOfField use only the
    /// first. Inheritance lets GetSize find the class-level attribute on derived records.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct | AttributeTargets.Property | AttributeTargets.Field, AllowMultiple = true, Inherited = true)]
    public class StructElementAttribute : Attribute
    {
        #region  Construct

        public StructElementAttribute()
        {
            this.m_Occurs = 0;
            this.MaxOccurs = 0;
            this.MinOccurs = 0;
            this.Position = 0;
            this.m_Size = 0;
            // Hebrew text defaults to the LowerCase encoding.
            this.m_Encoding = HebEncoding.LowerCase;
            this.MaxSize = 0;
            this.AllowSpaces = true;
            this.Validate = true;
            this.IsNumeric = false;
            this.Description = "";
            this.ArrayEntitySize = 0;
            this.f_Size = null;
            _DateTimeFormat = null;



        }

        #endregion
        #region  Elements

        /// <summary>
        /// how many elements has same type and coherent (type=array)
        /// </summary>

        private int m_Occurs;
        /// <summary>
        /// Array of objects
        /// </summary>
        public int Occurs
        {
            // A negative count reads as 0, so GetSize adds nothing for it.
            get { return m_Occurs > 0 ? m_Occurs : 0; }
            set { m_Occurs = value; }
        }

        /// <summary>
        /// if Array,= to Occur 
        /// </summary>
        public int MaxOccurs { get; set; }

        /// <summary>
        /// ONLY FOR STRING FiELD
        /// </summary>
        public int MinOccurs { get; set; }

        /// <summary>
        /// is size of element in the struct
        /// </summary>

        private int m_Size;
        public int Size
        {
            // An unset or non-positive Size reads as 1, so every attributed scalar takes at least
            // one character.
            get { return m_Size > 0 ? m_Size : 1; }
            set { m_Size = value; }
        }

        private HebEncoding m_Encoding;
        public HebEncoding HebrewEncoding
        {
            get { return m_Encoding; }
            set { m_Encoding = value; }
        }

        /// <summary>
        /// poition in structure data
        /// </summary>
        public int Position { get; set; }

        public int MaxSize { get; set; }

        public bool AllowSpaces { get; set; }

        public bool Validate { get; set; }

        public bool IsNumeric { get; set; } = false;

        public string Description { get; set; }

        public int ArrayEntitySize { get; set; }
        /// <summary>
        /// store of size of field/property
        /// </summary>

        private string f_Size;
        public string FieldSise
        {
            // An empty value reads back as null.
            get { return !string.IsNullOrEmpty(f_Size) ? f_Size : null; }
            set { f_Size = value; }
        }
        
        private string _DateTimeFormat;
        public string DateTimeFormat
        {
            // An unset or empty format reads as "N", and that value is what the SetObjectData
            // overloads pass to Helper.GetShortDate.
            get {  return !string.IsNullOrEmpty(_DateTimeFormat) ? _DateTimeFormat : "N"; }
            set
            {
                _DateTimeFormat = value;
            }
        }
         #endregion

    }
}
