using System;
using IxtaDex.Shared.Entities;

namespace IxtaDex.Shared.Models
{
    /// <summary>
    /// One entry of a pick list as the apps bind and send it. It carries everything of
    /// DropDownList (Code, Text, Value, Type, Flex01, Checked, IsEnabled) and adds the other names
    /// the lookup services use for the same pair of key and text.
    /// </summary>
    public class DropDownListItem : DropDownList
    {
        public string ItemKey { get; set; }
        public string ItemValue { get; set; }
        public string ItemText { get; set; }
        public string ItemDesc { get; set; }
        public string Name { get; set; }
        public string Label { get; set; }
        public string Desc { get; set; }
        public string Description { get; set; }
        /// <summary>
        /// Arabic form of Description.
        /// </summary>
        public string DescriptionAr { get; set; }
        /// <summary>
        /// Two-letter code of a country entry.
        /// </summary>
        public string AlphaCode { get; set; }
        /// <summary>
        /// Date of birth carried by a driver entry.
        /// </summary>
        public DateTime? BirthDate { get; set; }
        /// <summary>
        /// Value of the vehicle carried by a vehicle entry.
        /// </summary>
        public float OwnVehValue { get; set; }

        /// <summary>
        /// Reads a property by its name, for example item["Code"], as text. An unknown name
        /// gives null.
        /// </summary>
        public string this[string propertyName]
        {
            get
            {
                var property = GetType().GetProperty(propertyName);
                if (property == null || property.GetIndexParameters().Length > 0)
                {
                    return null;
                }
                return property.GetValue(this)?.ToString();
            }
        }
    }
}
