namespace Abs.Custom.Validations
{
    /// <summary>
    /// Fails for null, and for a string that is empty or only white space.
    /// </summary>
    public class IsNotNullOrEmptyRule<T> : IValidationRule<T>
    {
        public string ValidationMessage { get; set; }

        public bool Check(T value)
        {
            if (value == null)
                return false;

            var text = value as string;
            return text == null || !string.IsNullOrWhiteSpace(text);
        }
    }
}
