using System;

namespace kernel.Enums
{
    // The database stores these as their int codes. Values are written where the code or its SQL
    // shows them; the members named here are the ones the code uses.

    public enum ProjectKind
    {
        BackOffice,
        COMMUNITY,
        Corporate,
        Hps,
        Learn,
        MiniTool,
        Mooc,
        Session,
        Share,
        SubProject,
        TRAINER
    }

    /// <summary>
    /// Message (and event) type: 0 lists every type and is a plain message, 1 a collaborative
    /// message or event, 2 an administration message (article), 3 a session (course) event.
    /// Upper-case and mixed-case names of the same type have the same code.
    /// </summary>
    public enum MessageType
    {
        Generic = 0,
        Default = 0,
        Normal = 0,
        Message = 1,
        MESSAGE = 1,
        Idea = 1,
        Article = 2,
        ARTICLE = 2,
        COURSE = 3,
        EVENT = 3
    }

    public enum OrganizationMemberRole
    {
        DEFAULT = 0
    }

    public enum OrganizationMemberStatus
    {
        PENDING = 0,
        REFUSED = 1
    }

    /// <summary>
    /// 0 is the type asked for when the caller gives none.
    /// </summary>
    public enum PlaceType
    {
        Normal = 0,
        Main = 1,
        ClassRoom = 2
    }

    public enum QuestionType
    {
        Open,
        Scale,
        MultipleChoice,
        Matrix
    }

    public enum MediaKind
    {
    }

    public enum ProjectMemberRole
    {
    }

    /// <summary>
    /// Bits of a system tag's Type: the SQL tests them with (Type &amp; kind) &lt;&gt; 0.
    /// </summary>
    [Flags]
    public enum SystemTagType
    {
        PedagogyType = 1,
        exercise = 2
    }

    public enum AnimationPlanDestinationKind
    {
    }

    public enum ResourceProgress
    {
        NotStarted,
        Started,
        Completed
    }

    public enum ResourceTrainingStatus
    {
    }

    public enum EventRegistrationAttendance
    {
    }

    public enum InstructorType
    {
    }

    public enum InstructorStatus
    {
    }

    public enum SummayHomeworkResponseStatus
    {
    }

    /// <summary>
    /// Compared by name with the status texts of the database.
    /// </summary>
    public enum ElementStatus
    {
        NotStarted,
        Completed
    }

    public enum ModalityKind
    {
        Illustration
    }

    public enum ExtPropDefKind
    {
    }

    public enum SignatureCreatorType
    {
    }

    public enum SignatureType
    {
    }

    public enum ResourceKind
    {
    }

    public enum SessionKind
    {
    }

    public enum RecommendationKind
    {
    }

    public enum AutoCompleteKind
    {
    }

    public enum UploadTargetKind
    {
    }
}
