namespace Socle.CrossCutting.Enums
{
    /// <summary>
    /// To add an extension property to a DbEntity, add all users actions linked to this property (at least, users actions in relation to security) and declare it in package Master.Plugins.Utilities.InitializeEntity.ExtensionDataDataService.extensionDataInitialization
    /// </summary>
    public static class ExtPropKey
    {
        /// <summary>
        /// Values are stored as property names on entities. Changing a value detaches the data
        /// already stored under the old name.
        /// </summary>
        public const string PromoValue = "PromoValue";
        public const string Code = "Code";
        public const string Gender = "Gender";
        /// <summary>
        /// Some kind of an enum with custom values, like Student, Teacher (yes 'if teacher then Admin')
        /// </summary>
        public const string Status = "Status";
        public const string Job = "Job";
        public const string MissionId = "MissionId";
        public const string Validated = "Validated";
        public const string Login = "Login";
        public const string ScormId = "ScormId";
        public const string ScormLessonId = "ScormLessonId";
        public const string City = "City";
        /// <summary>
        /// Keys with the "SYS_" prefix sit next to plain keys, so the prefix is part of the stored
        /// name.
        /// </summary>
        public const string EventPrice = "SYS_EventPrice";
        public const string PlacePrice = "SYS_PlacePrice";
        public const string EquipmentPrice = "SYS_EquipmentPrice";
        /// <summary>
        /// Extension for sessions. Textual version of the objectives property introduces by the default scenario
        /// </summary>
        public const string Objectives = "SYS_Objectives";
        public const string MealPrice = "SYS_MealPrice";
        /// <summary>
        /// Some values are lower case ("admin", "lng"). Whether lookups care about case depends on
        /// the store.
        /// </summary>
        public const string Admin = "admin";
        public const string WBT_ObjectType = "WBT_objecttype";
        public const string WBT_ObjectId = "WBT_objectid";
        /// <summary>
        /// By session user registration, it generates an adress that replaces the Location field of the session
        /// </summary>
        public const string Address_Override = "SYS_Address_Override";
        public const string Community = "COMM_ID";
        public const string Convocation_SentByMail = "SYS_Conv_Sent";
        public const string RegistrationNumber = "SYS_RegNumber";
        /// <summary>
        /// When the SPOC had a scorm and it has been connected to a session (with Scorm Connector Web Part)
        /// </summary>
        public const string SpocHasScormConnectorSession = "SYS_SpocConnSession";
        /// <summary>
        /// When the SPOC has a share component and it has been connected to a session (with SPOC share web part)
        /// </summary>
        public const string SpocHasShareSession = "SYS_SpocShareSession";
        /// <summary>
        /// Acronym used in the SqlQuery clause TrainingPlan.PlanSessionsFiltered ; COURSE.getLanguageViewModel
        /// </summary>
        public const string Language = "lng";
        public const string GuestAccess = "guestaccess";
        /// <summary>
        /// mobile application
        /// </summary>
        public const string AuthorizedUserOnApp = "AuthorizedAppUser";
        /// <summary>
        /// mobile application
        /// </summary>
        public const string UserValidationMobileCode = "UsrValidationAppCode";
        /// <summary>
        /// This value differs from UserValidationMobileCode's value ("UsrValidationAppCode"), so
        /// the two keys never collide.
        /// </summary>
        public const string UserValidatedMobileCode = "UserValidatedAppCode";
        public const string AllowComment = "allow_comment";
        public const string AllowPersonalNote = "allow_personalNote";
        /// <summary>
        /// means that the resource is module and is usable as a module, ie in a session
        /// </summary>
        public const string IsModule = "SYS_IsModule";
        /// <summary>
        /// SYS_IsCapsule means that the resource is a module and is usable as a capsule, ie in an [Action Pedagogique]
        /// </summary>
        public const string IsCapsule = "SYS_IsCapsule";
        public const string IsSpoc = "SYS_IsSpoc";
        public const string Module_Objective = "SYS_Module_Objective";
        public const string IsJiveUser = "SYS_IsJiveUser";
        public const string Module_Targets = "SYS_Module_Targets";
        public const string Module_Summary = "SYS_Module_Summary";
        public const string PublicationDate = "SYS_PublicationDate";
        /// <summary>
        /// It contains a property sys_ref with the CourseDescriptor for the tools that can have a layout ; It contains a htmlNote if the export html is activated
        /// </summary>
        public const string AuthorTools = "SYS_AuthorTools";
        /// <summary>
        /// {0} : Regroupement Pedagogique Id
        /// </summary>
        public const string ModulePosition = "SYS_ModulePosition_{0}";
        public const string IdeaOrganizationId = "IdeaOrganizationId";
        public const string Mission = "SYS_Mission";
        public const string Department = "SYS_Department";
        /// <summary>
        /// For placing a discussion in a special issue (Default Special Issue)
        /// </summary>
        public const string SpecialIssue = "specialissue";
        /// <summary>
        /// For placing a discussion in the specialIssue view (Special Issue Discussion)
        /// </summary>
        public const string SpecialIssueHome = "specialissue_home";
    }
}
