namespace IxtaDex.Shared.Enums
{
    /// <summary>
    /// Level of an application log entry.
    /// </summary>
    public enum ApplicationLogTypeEnum
    {
        Debug
    }
}
