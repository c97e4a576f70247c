/*
 * Describes an event category with its gender, age range and team gender limits.
 */
using RALVONO.Mobile.Enums;

namespace RALVONO.Mobile.Models.ViewModels
{
    public class EventCategoryModel
    {
        public int CategoryId { get; set; }
        public int EventId { get; set; }
        public string Name { get; set; }

        /// <summary>
        /// Concatenation uses the enum's ToString, so the category type's member name appears
        /// before " : " and Name.
        /// </summary>
        public string FullName => CategoryType + " : " + Name;

        public string Description { get; set; }

        public Gender Gender { get; set; }

        public int AgeMinimum { get; set; }
        public int AgeMaximum { get; set; }
        public int TeamMaleGenderLimit { get; set; }
        public int TeamFemaleGenderLimit { get; set; }

        public CategoryType CategoryType { get; set; }
    }
}
