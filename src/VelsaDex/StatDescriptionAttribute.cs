using System;

namespace VelsaDex
{
    /// <summary>
    /// Readable name of a statistic field, read back as the field's first custom attribute.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class StatDescriptionAttribute : Attribute
    {
        public string Description;

        public StatDescriptionAttribute(string description)
        {
            Description = description;
        }
    }
}
