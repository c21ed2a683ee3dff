/*
 * Base for named records: Name starts as an empty string and ToString returns it. Validate first
 * lets the base clear the error list, then adds an error when Name is null or whitespace.
 */
using System;
using Trimble.Ems.Definition;
using Utils.Pcl;

namespace Services.Pcl.Poco
{
    public class NamePoco : PocoBase
    {
        public NamePoco()
        {
            Name = "";
        }

        public NamePoco(ReturnCode status) : this()
        {
            Status = status;
        }

        public override string ToString()
        {
            return Name;
        }

        public override void Validate()
        {
            base.Validate();
            Val_Name();
        }

        public string Name { get; set; }

        /// <summary>
        /// the last update/save time, to support projects sorting.
        /// </summary>
        public DateTime UpdateTime { get; set; }


        /// <summary>
        /// This only adds to the list and never clears it, so calling it outside Validate can add
        /// duplicate errors.
        /// </summary>
        public void Val_Name()
        {
            if (string.IsNullOrWhiteSpace(Name))
            {
                ValidationErrors.Add(new ValidationError("NamePoco", "Field Name is required"));
            }
        }
    }
}
