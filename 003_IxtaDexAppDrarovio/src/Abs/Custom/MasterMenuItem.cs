using System;

namespace Abs.Custom
{
    /// <summary>
    /// One side-menu entry. TargetType is the page to open; it starts as this type itself, which
    /// the menu handler reads as "no page" (Share, Logout).
    /// </summary>
    public class MasterMenuItem
    {
        public MasterMenuItem()
        {
            TargetType = typeof(MasterMenuItem);
        }

        public int Id { get; set; }
        public string Title { get; set; }
        public string Icon { get; set; }
        public Type TargetType { get; set; }
    }
}
