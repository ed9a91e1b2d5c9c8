/*
 * Marker attribute that can only be applied to an assembly and carries no data.
 */
using System;
namespace StructSerializer
{
    [AttributeUsage(AttributeTargets.Assembly)]
    public class SupportsStructSerializerAttribute : Attribute
    {
        public SupportsStructSerializerAttribute()
        {
        }
    }
}
