/*
 * Groups the SCORM module editor's inputs around a ScormCourseParam: label, version and code boxes
 * plus checkboxes for forced reset and automatic launch.
 */
using Entities;
using Models.Areas.Shared;
using System;

namespace Models.Areas.BackOffice.EditorFor
{
    public class EditorForMediaScorm
    {
        public VMTitle Title { get; set; }
        public ScormCourseParam ScormModule{ get; set; }
        public VMTextBox Label { get; set; }
        public VMCheckbox ForceReset { get; set; }
        public VMTextBox Version { get; set; }
        public VMTextBox Code { get; set; }
        public VMCheckbox AutoLaunch { get; set; }

    }

}
