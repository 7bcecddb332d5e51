/*
 * Defines the department response shapes: list and single-item wrappers around Data, and
 * Department, which adds hierarchy, status and member fields to the shared Id/Name/Url base.
 */
using System;
using System.Collections.Generic;

namespace SeedworkInfrastructure.Lucca.Object
{ 

    public class RootListDepartments
    {
        public Departments Data { get; set; }
    }

    public class Departments
    {
        public IEnumerable<Department> Items { get; set; }
    }

    public class RootInfoDepartment
    {
        public Department Data { get; set; }

    }

    public class LuccaEntity
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public string Url { get; set; }
    }

    public class Department : LuccaEntity
    {
        public string Code { get; set; }
        public string ParentId { get; set; }

        public string Hierarchy { get; set; }
        public int Level { get; set; }
        public bool IsActive { get; set; }

        public int CurrentUsersCount { get; set; }
        public IEnumerable<LuccaUser> CurrentUsers { get; set; }

        /// <summary>
        /// Returns null for the root marker "/" so top-level departments have no parent; otherwise
        /// the caller's func converts the string, e.g. "12" through int.Parse gives 12.
        /// </summary>
        public int? CustomParentId(Func<string, int> func)
        {
            if (this.ParentId == "/")
                return null;

            return func.Invoke(ParentId);
        }
    }
}
