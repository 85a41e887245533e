/*
 * Defines what a product view model exposes: a settable net premium, updating a product cover,
 * recalculating premium for a product code, and refreshing by name with or without a product code.
 */
using IxtaDex.Shared.AppEntities;
using System;

namespace IxtaDex.App.Drarovio.ViewModels
{
    public interface IProductViewModel
    {
        System.Double NetPremium { get; set; }

        void FindUpdateProdCover(ProdCover objProdCvr);

        void ReCalculatePremium(string pProdCode);

        void RefreshVm(string name);

        void RefreshVm(string name, string pProdCode);
    }
}
