/*
 * Groups policy list items under one product name. PolList returns this same collection instance,
 * not a copy.
 */
using System;
using System.Collections.ObjectModel;
using IxtaDex.Shared.AppEntities;
namespace IxtaDex.App.Drarovio.CustomClasses
{
    public class PolicyByProd : ObservableCollection<MobtPolicyListItem>
    {
        public String ProdName { get; set; }
        public ObservableCollection<MobtPolicyListItem> PolList
        {
            get { return this; }
        }

    }
}
