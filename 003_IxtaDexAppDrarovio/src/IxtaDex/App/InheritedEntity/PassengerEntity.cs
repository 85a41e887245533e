/*
 * Extends a passenger model with required-field checks and with list state for nationality and
 * relationship pickers. The constructor registers one not-null-or-empty validator each for the
 * name, QID and passport number. ValidateMembers reads each validated value by property name
 * through reflection and gathers failure messages into the public lstError list. IsValid re-runs
 * that check on every read, so reading it also refreshes lstError.
 */
using Abs.Custom.Validations;
using IxtaDex.Shared.AppEntities;
using IxtaDex.Shared.Models;
using System;
using System.Collections.Generic;

namespace IxtaDex.App.InheritedEntity
{
    public class PassengerEntity : MobtPassenger
    {
        /// <summary>
        /// Each validator's Key must equal a public property name on this object, because
        /// ValidateMembers looks the value up by that name and a key with no matching property
        /// fails the lookup.
        /// </summary>
        List<IAbsBaseValidator> lstValidator;
        DropDownListItem selectedNationality;
        DropDownListItem selectedRelation;
        public PassengerEntity()
        {

            lstValidator = new List<IAbsBaseValidator>();
            Abs.Custom.Validations.Validator<string> PasName = new Validator<string>() { Key = "PasName" };
            PasName.Validations.Add(new IsNotNullOrEmptyRule<string> { ValidationMessage = "Passenger Name Required" });
            lstValidator.Add(PasName);

            Abs.Custom.Validations.Validator<string> QID = new Validator<string>() { Key = "PasQid" };
            QID.Validations.Add(new IsNotNullOrEmptyRule<string> { ValidationMessage = "QID Required" });
            lstValidator.Add(QID);

            Abs.Custom.Validations.Validator<string> PassportNo = new Validator<string>() { Key = "PasPassportNo" };
            PassportNo.Validations.Add(new IsNotNullOrEmptyRule<string> { ValidationMessage = "Passportno Required" });
            lstValidator.Add(PassportNo);
        }
        public bool ValidateMembers()
        {
            // Clearing first means lstError holds only this run's messages, not those of earlier
            // validations.
            lstError.Clear();
            var properties = this.GetType().GetProperties();
            foreach (var item in lstValidator)
            {
                var val = this.GetType().GetProperty(item.Key).GetValue(this, null);
                if (!item.Validate(val))
                {
                    // The cast relies on every registered validator being a Validator<string>,
                    // which is the only kind the constructor adds.
                    var validator = (item as Validator<string>);
                    lstError.AddRange(validator.Errors);
                }
            }
            // True only when no validator added a message; for example, a blank name and a blank
            // QID both add their messages and the result is false.
            return lstError.Count > 0 ? false : true;
        }

        public bool IsValid
        {
            get
            {
                // Nothing is cached, so each read validates again and replaces the contents of
                // lstError.
                return ValidateMembers();
            }
        }

        /// <summary>
        /// Created at declaration so callers can read it before the first validation;
        /// ValidateMembers clears and refills it.
        /// </summary>
        public List<string> lstError = new List<string>();
        public DropDownListItem SelectedNationality { get => selectedNationality; set => selectedNationality = value; }
        public DateTime? DobMaxDate { get; set; }
        public DateTime? DobMinDate { get; set; }
        public DropDownListItem SelectedRelation { get => selectedRelation; set => selectedRelation = value; }


        List<DropDownListItem> lstNationality;
        List<DropDownListItem> lstRelationShip;
        public List<DropDownListItem> LstNationality
        {
            get
            {
                // When unset, a new empty list is returned instead of null; items added to that
                // list are not kept, because the field stays null until the setter is used.
                if (lstNationality != null)
                {
                    return lstNationality;
                }
                else
                {
                    return new List<DropDownListItem>();
                }
            }

            set
            {
                lstNationality = value;
            }
        }
        public List<DropDownListItem> LstRelationShip
        {
            get
            {
                // Same null handling as LstNationality: an unset list reads as a fresh empty list
                // that is not stored.
                if (lstRelationShip != null)
                {
                    return lstRelationShip;
                }
                else
                {
                    return new List<DropDownListItem>();
                }
            }

            set
            {
                lstRelationShip = value;
            }
        }
    }

}
