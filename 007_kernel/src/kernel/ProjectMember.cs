using System;
using Entities;

namespace kernel
{
    /// <summary>
    /// A member's membership of a project, as the spoc sessions handle it; PMember is the one kind.
    /// </summary>
    [Serializable]
    public abstract class ProjectMember : EntityPMember
    {
        public abstract void Revoke();
    }
}
