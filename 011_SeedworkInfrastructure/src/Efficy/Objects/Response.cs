/*
 * Reply shapes read by Newtonsoft.Json, with JsonProperty mapping the API's @- and #-prefixed
 * names onto plain properties. Response mirrors an edit reply and its list of update commands, and
 * DeleteResponse mirrors a delete reply. Users mirrors a query reply, which nests Query items,
 * each with a Result whose #data rows are User records. Properties missing from the JSON keep
 * their defaults, so non-nullable ints read as 0.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace SeedworkInfrastructure.Efficy.Objects
{
    //Create

    public class Response
    {
        [JsonProperty("@name")]
        public string name { get; set; }
        public string entity { get; set; }
        /// <summary>
        /// Holds the numeric key of the edited record, and is 0 when the reply omits it.
        /// </summary>
        public int key { get; set; }
        public bool commit { get; set; }
        public bool closecontext { get; set; }
        [JsonProperty("@func")]
        public List<Command> Commands { get; set; }

        public string edithandle { get; set; }
        [JsonProperty("#handled")]
        public bool handled { get; set; }
        /// <summary>
        /// Kept as object so any JSON shape under #error can be read; it is null when the reply has
        /// none.
        /// </summary>
        [JsonProperty("#error")]
        public object error { get; set; }

    }

    public class Command
    {
        [JsonProperty("@name")]
        public string name { get; set; }
        public string category { get; set; }
        [JsonProperty("#handled")]
        public bool handled { get; set; }
        [JsonProperty("@data")]
        public Data data { get; set; }
    }

    /// <summary>
    /// The property names are the JSON keys themselves, so they need no attributes.
    /// </summary>
    public class Data
    {
        public string NAME { get; set; }
        public string FIRSTNAME { get; set; }
        public string GENDER { get; set; }
        public string EMAIL1 { get; set; }
        public string LINKEDIN { get; set; }
        public string F_MK_ACCOUNT_PATWEB { get; set; }


    }
    //DELETE
    public class DeleteResponse
    {
        [JsonProperty("@name")]
        public string name { get; set; }
        [JsonProperty("#error")]
        public object error { get; set; }
        [JsonProperty("@func")]
        public List<DeletedData> Data { get; set; }

    }

    public class DeletedData
    {
        [JsonProperty("@name")]
        public string name { get; set; }
        public string entity { get; set; }
        /// <summary>
        /// keys is read as one string, not a list.
        /// </summary>
        public string keys { get; set; }
        [JsonProperty("#error")]
        public object error { get; set; }
        [JsonProperty("#handled")]
        public bool handled { get; set; }
        /// <summary>
        /// Here #result is read as a boolean, while in a query reply it is an object (see
        /// Query.Result).
        /// </summary>
        [JsonProperty("#result")]
        public bool result { get; set; }
    }

    /// <summary>
    /// There is one element per top-level command in a query reply, and the rows sit at
    /// Users[i].Query[j].Result.User.
    /// </summary>
    public class Users
    {
        [JsonProperty("@name")]
        public string Name { get; set; }
        [JsonProperty("@func")]
        public List<Query> Query { get; set; }
    }

    public class Query
    {
        [JsonProperty("@name")]
        public string Name { get; set; }
        /// <summary>
        /// Key and Param1 to Param3 have no attributes and bind to key and param1 to param3 through
        /// Newtonsoft's case-insensitive name matching.
        /// </summary>
        public string Key { get; set; }
        public string Param1 { get; set; }
        public string Param2 { get; set; }
        public string Param3 { get; set; }
        [JsonProperty("#result")]
        public Result Result { get; set; }
    }

    public class Result
    {
        [JsonProperty("#class")]
        public string Name { get; set; }
        [JsonProperty("#data")]
        public List<User> User { get; set; }
    }

    public class User
    {
        public string K_CONTACT { get; set; }
        /// <summary>
        /// The date fields are nullable so a JSON null can be read into them.
        /// </summary>
        public DateTime? D_CHANGE { get; set; }
        public string NAME { get; set; }
        public string FIRSTNAME { get; set; }
        public string GENDER { get; set; }
        public string PHONE2 { get; set; }
        public string EMAIL1 { get; set; }
        public string LINKEDIN { get; set; }
        public string F_VP_FDP_MISSION { get; set; }
        public string V_F_VP_FDP_MISSION { get; set; }
        public string R_F_VP_FDP_MISSION { get; set; }
        public string F_VP_THEME { get; set; }
        public string V_F_VP_THEME { get; set; }
        public string R_F_VP_THEME { get; set; }
        public string F_EP_JOBTITLES { get; set; }
        public string V_F_EP_JOBTITLES { get; set; }
        public string R_F_EP_JOBTITLE { get; set; }
        public string F_VP_FDP_AREA { get; set; }
        public string F_VP_FDP_SECONDARY_AREA { get; set; }
        public string F_VP_FDP_SKILLS { get; set; }
        public string F_VP_FDP_SECONDARY_SKILLS { get; set; }
        public string R_F_VP_FDP_SKILLS { get; set; }
        public string F_EP_SKILL { get; set; }
        public string F_VP_CAREER_AREA { get; set; }
        public string R_F_VP_CAREER_AREA { get; set; }
        public string V_F_VP_CAREER_AREA { get; set; }
        public string F_VP_CAREER_PROF { get; set; }
        public string R_F_EP_STATUS { get; set; }
        public DateTime? F_EP_D_START { get; set; }
        public DateTime? F_EP_D_END { get; set; }
        public DateTime? F_VC_D_START { get; set; }
        public DateTime? F_VC_D_END { get; set; }
        public string F_VC_PHONE { get; set; }
        public string F_MK_ACCOUNT_PATWEB { get; set; }
        public string R_F_DELEGATION { get; set; }
        public string R_F_VP_DELEGATION_ATT { get; set; }
        public string R_F_EP_DELEGATION_ATT { get; set; }
        /// <summary>
        /// Unlike F_MK_STATUS this is non-nullable, so a missing value reads as 0.
        /// </summary>
        public int V_ADHESION_YEAR { get; set; }
        public int new_code_contact { get; set; }
        /// <summary>
        /// This is a nullable int, while ExtProps.status is sent as a JSON string.
        /// </summary>
        public int? F_MK_STATUS { get; set; }
        public string R_F_VP_FDP_SECONDARY_MISSION { get; set; }
        public string R_F_VP_SECONDARY_THEME { get; set; }
        public string F_CIVILITY { get; set; }



    }
}
