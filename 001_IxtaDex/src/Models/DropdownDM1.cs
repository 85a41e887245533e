namespace IxtaDex.Models
{
    /// <summary>
    /// One entry of a drop-down menu: the text shown and the routine code that picks its action.
    /// </summary>
    public class DropdownDM1
    {
        public string Title { get; set; }
        public string Routine { get; set; }
    }
}
