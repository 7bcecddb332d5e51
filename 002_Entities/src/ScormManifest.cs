using System.Collections.Generic;
using System.Xml;
using System.Xml.Serialization;

namespace Entities
{
    /// <summary>
    /// XML mapping types. Their members are public, as XmlSerializer reads and writes only public
    /// members.
    /// </summary>
    public class ScormManifest
    {
        [XmlElement("organizations")]
        public List<Organization> Organizations { get; set; }
        [XmlElement("general")]
        public General general { get; set; }
    }

    [XmlRoot("organization")]
    public class Organization
    {
        [XmlElement("title")]
        public string Title { get; set; }

        [XmlAttribute("identifier")]
        public string Identifier { get; set; }
    }
    [XmlRoot("general")]
    public class General
    {
        [XmlElement("langstring")]
        public string Title { get; set; }
    }
}
