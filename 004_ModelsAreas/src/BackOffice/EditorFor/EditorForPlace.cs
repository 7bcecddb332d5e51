/*
 * Carries the EntityPlace being edited with inputs for its ids, name, address, capacity and a type
 * drop-down.
 */
using System;
using Entities;
using Models.Areas.BackOffice.EditorFor;
using Models.Areas.Shared;
using Models.Areas.BackOffice;


namespace Models.Areas.BackOffice.EditorFor
{
    public class EditorForPlace
    {
        public EntityPlace Place { get; set; }
        public VMTextBox Id { get; set; }
        public VMTextBox ExternalId { get; set; }
        public VMTitle PlaceTitle { get; set; }
        public VMTextBox Name { get; set; }
        public VMTextArea Address { get; set; }
        /// <summary>
        /// Capacity is a VMTextBox, so the number arrives as text.
        /// </summary>
        public VMTextBox Capacity { get; set; }
        public VMDropDownList Type { get; set; }
    }
}
