/*
 * Base for stored records: Id defaults to 0 and Status to OK, and validation errors go into a list
 * created on first access. Validate clears that list, and subclasses add to it. IsValid runs
 * Validate only while the list doesn't exist yet; after that it reports the current list without
 * checking again. Call Validate after changing fields.
 */
using System.Collections.Generic;

using Trimble.Ems.Definition;

namespace Services.Pcl.Poco
{
    public class ValidationError
    {
        private string type;
        private string msg;

        public ValidationError(string type, string msg)
        {
            this.type = type;
            this.msg = msg;
        }
    }

    public abstract class PocoBase
    {
        public ReturnCode Status { get; set; }

        public virtual int Id { get; set; }

        public PocoBase()
        {
            Id = 0;
            Status = ReturnCode.OK;
        }

        public virtual void Validate()
        {
            ValidationErrors.Clear();
        }

        private List<ValidationError> validationErrors;

        public List<ValidationError> ValidationErrors
        {
            get
            {
                if (validationErrors == null)
                    validationErrors = new List<ValidationError>();
                return validationErrors;
            }
        }
        public bool IsValid
        {
            get
            {
                // Reading ValidationErrors also creates the list, so after that IsValid no longer
                // triggers validation.
                if (validationErrors == null)
                    Validate();
                return validationErrors.Count == 0;
            }
        }
    }
}
