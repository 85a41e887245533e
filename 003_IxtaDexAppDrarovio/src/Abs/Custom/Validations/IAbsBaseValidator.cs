namespace Abs.Custom.Validations
{
    /// <summary>
    /// A validator for one member, named by Key, whatever the member's type.
    /// </summary>
    public interface IAbsBaseValidator
    {
        string Key { get; set; }

        bool Validate(object value);
    }
}
