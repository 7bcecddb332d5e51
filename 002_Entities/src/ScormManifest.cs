using System.Collections.Generic;
using System.Xml;
using System.Xml.Serialization;

namespace Entities
{
    /// <summary>
    /// XML mapping types. These members are private, and XmlSerializer handles only public members,
    /// so they are not read or written during serialization.
    /// </summary>
    public class ScormManifest
    {
        [XmlElement("organizations")]
        List<Organization> Organizations { get; set; }
        [XmlElement("general")]
        General general { get; set; }
    }

    [XmlRoot("organization")]
    public class Organization
    {
        [XmlElement("title")]
        string Title { get; set; }

        [XmlAttribute("identifier")]
        string Identifier { get; set; }
    }
    [XmlRoot("general")]
    public class General
    {
        [XmlElement("langstring")]
        string Title { get; set; }
    }
}
