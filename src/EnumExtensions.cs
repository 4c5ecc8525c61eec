/*
 * Reads an enum value's DescriptionAttribute text by reflection; TaskModel's display-name
 * properties use it.
 */
namespace TELTATRO.CloudKit
{
    using System;
    using System.ComponentModel;
    using System.Reflection;

    public static class EnumExtensions
    {
        public static string GetDescription(this Enum value)
        {
            Type type = value.GetType();
            string name = Enum.GetName(type, value);
            // Enum.GetName gives null for a value with no named member, such as an undefined cast,
            // so there is no field to look up.
            if (name == null)
            {
                return null;
            }

            FieldInfo field = type.GetField(name);
            if (field == null)
            {
                return null;
            }

            DescriptionAttribute attr = Attribute.GetCustomAttribute(field, typeof(DescriptionAttribute)) as DescriptionAttribute;
            if (attr == null)
            {
                return null;
            }

            return attr.Description;
        }
    }
}
