using System.Collections.Generic;
using IxtaDex.Shared.Models;

namespace IxtaDex.Shared.Entities
{
    /// <summary>
    /// Choices for each part of a number plate, one list per plate reference.
    /// </summary>
    public class VehiclePlate
    {
        public List<DropDownListItem> PlateRef1 { set; get; }
        public List<DropDownListItem> PlateRef2 { set; get; }
        public List<DropDownListItem> PlateRef3 { set; get; }
        public List<DropDownListItem> PlateRef10 { set; get; }
        public List<DropDownListItem> PlateRef12 { set; get; }
        public List<DropDownListItem> PlateRef20 { set; get; }
        public List<DropDownListItem> PlateRef22 { set; get; }
    }
}
