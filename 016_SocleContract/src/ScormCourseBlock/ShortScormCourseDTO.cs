/*
 * Summary of a SCORM course package: name, directory path, version, code and launch flags.
 * ScormCourseDTO extends it with the lesson list.
 */
using System;
using System.Runtime.Serialization;

namespace Socle.Contract.ScormCourseBlock
{
    [DataContract]
    [KnownType(typeof(ScormCourseDTO))]
    public class ShortScormCourseDTO
    {
        [DataMember]
        public int? Id { get; set; }

        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public string PathDirectory { get; set; }

        [DataMember]
        public bool? ForceSuspend { get; set; }

        [DataMember]
        public string Version { get; set; }

        /// <summary>
        /// NumberUpload is a plain nullable int. Nothing here updates it.
        /// </summary>
        [DataMember]
        public int? NumberUpload { get; set; }

        [DataMember]
        public string Code { get; set; }

        [DataMember]
        public bool? AutoLaunch { get; set; }
    }
}
