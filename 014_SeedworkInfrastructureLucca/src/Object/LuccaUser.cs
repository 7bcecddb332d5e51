/*
 * Declares user response shapes: RootListUsers and RootInfoUser wrap Data, and LuccaUser nests
 * Department, LegalEntity and Manager objects; Token uses snake_case names matching an
 * access-token payload.
 */
using System;
using System.Collections.Generic;

namespace SeedworkInfrastructure.Lucca.Object
{
    public class Token
    {
        public string access_token { get; set; }
        public string expires_in { get; set; }
    }

    public class RootListUsers
    {
        public Users Data { get; set; }
    }

    public class RootInfoUser
    {
        public LuccaUser Data { get; set; }
    }

    public class LuccaUser
    {
        public int Id { get; set; }

        public string FirstName { get; set; }

        public string LastName { get; set; }

        public string Login { get; set; }

        public string Mail { get; set; }

        public Department Department { get; set; }

        public LegalEntity LegalEntity { get; set; }

        public Manager Manager { get; set; }

        public DateTime DtContractStart { get; set; }

        /// <summary>
        /// Nullable, unlike DtContractStart, so a user without an end date can be represented.
        /// </summary>
        public DateTime? DtContractEnd { get; set; }
    }

    public class Users
    {
        public List<LuccaUser> Items { get; set; }
    }
}
