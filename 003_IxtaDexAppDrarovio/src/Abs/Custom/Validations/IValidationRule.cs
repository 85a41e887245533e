namespace Abs.Custom.Validations
{
    /// <summary>
    /// One rule of a Validator; ValidationMessage is the error it reports when Check fails.
    /// </summary>
    public interface IValidationRule<T>
    {
        string ValidationMessage { get; set; }

        bool Check(T value);
    }
}
