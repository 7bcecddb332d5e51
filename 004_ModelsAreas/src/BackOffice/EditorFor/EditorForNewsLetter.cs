/*
 * Holds what a newsletter editing view works with in one object: the stored newsletter and action
 * entities, an editor object per field, translations, up to three component rows and the
 * scheduling inputs. Every member is an auto-property with no initializer, so reference members
 * start null and ActionId starts at 0. Whatever builds the model must fill each editor object it
 * uses.
 */
using Entities;
using Models.Areas.Shared;
using System;
using System.Collections.Generic;
using System.Web.Mvc;
using System.Web;

namespace Models.Areas.BackOffice.EditorFor
{
    public class EditorForNewsLetter
    {
        public VMTitle NewsLetterTitle { get; set; }
        public EntityNewsLetter NewsLetter { get; set; }
        public EntityEmpAction Action { get; set; }

        public VMCheckbox IsActive { get; set; }
        public VMTextBox Label { get; set; }
        public VMTextArea Description { get; set; }
        public VMTextBox Subject { get; set; }
        public VMCkeditor Body { get; set; }

        public VMTextBox ExternalId { get; set; }
        public VMTextBox Id { get; set; }

        public VMTranslation Translations { get; set; }

        /// <summary>
        /// The saved component list sits beside three fixed numbered groups of type, quantity and
        /// tag. The form therefore holds inputs for at most three components at a time.
        /// </summary>
        public List<EntityNewsLetterCompo> NewsLetterCompos { get; set; }
        public VMDropDownList TypeComponent1 { get; set; }
        public VMTextBox Quantity1 { get; set; }
        public VMDropDownList TagId1 { get; set; }


        public VMDropDownList TypeComponent2 { get; set; }
        public VMTextBox Quantity2 { get; set; }
        public VMDropDownList TagId2 { get; set; }

        public VMDropDownList TypeComponent3 { get; set; }
        public VMTextBox Quantity3 { get; set; }
        public VMDropDownList TagId3 { get; set; }


        public int ActionId { get; set; }
        public VMListBox ActionDest { get; set; }
        public VMTextBox ActionDestExtra { get; set; }

        /// <summary>
        /// The two checkbox-plus-value pairs, the date picker and the Periodicity radio are
        /// separate members. Nothing here ties them together, so choosing between them is left to
        /// the code that reads the model.
        /// </summary>
        public VMCheckbox MensuelDateRB { get; set; }
        public VMTextBox tMensuelDateRB { get; set; }

        public VMCheckbox WeeklyDateRB { get; set; }
        public VMDropDownList dWeeklyDateRB { get; set; }

        public VMDatePicker tDayDateRB { get; set; }
        public VMRadio Periodicity { get; set; }
    }
}
