using System.Xml.Serialization;

namespace Privotor.Services.Xml
{
    /// <summary>
    /// The update repository file: &lt;Privotor&gt; with one &lt;Release&gt; element per release,
    /// each holding &lt;version&gt;, &lt;url&gt; and &lt;hash&gt; (MD5 of the zip).
    /// </summary>
    [XmlRoot("Privotor")]
    public class Privotor
    {
        [XmlElement("Release")]
        public PrivotorRelease[] Release;
    }

    public class PrivotorRelease
    {
        public int version;
        public string url;
        public string hash;
    }
}
