using System.Collections.Generic;
using System.Linq;

namespace Abs.Custom.Validations
{
    /// <summary>
    /// Runs its rules on a value; Errors holds the messages of the rules that failed on the last
    /// run.
    /// </summary>
    public class Validator<T> : IAbsBaseValidator
    {
        public string Key { get; set; }

        public List<IValidationRule<T>> Validations { get; } = new List<IValidationRule<T>>();

        public List<string> Errors { get; private set; } = new List<string>();

        public bool Validate(object value)
        {
            T typedValue = value is T ? (T)value : default(T);
            Errors = Validations.Where(rule => !rule.Check(typedValue))
                                .Select(rule => rule.ValidationMessage)
                                .ToList();
            return Errors.Count == 0;
        }
    }
}
