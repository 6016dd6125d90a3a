/// <summary>
/// Shapes XML for a category dataset: a CategoryDataset root with one named Series element holding
/// repeated Item elements of string keys and float values; the constructors create the series and
/// list, so a new instance starts empty rather than null.
/// </summary>
[System.Xml.Serialization.XmlRoot("CategoryDataset")]
public class ShotsXmlData
{
    [System.Xml.Serialization.XmlElement("Series")]
    public Series SeriesClass;

    public ShotsXmlData()
    {
        SeriesClass = new Series();
    }

    public class Series
    {
        [System.Xml.Serialization.XmlAttribute("name")]
        public string name;

        [System.Xml.Serialization.XmlElement("Item")]
        public System.Collections.Generic.List<Item<string, float>> SeriesList;

        public Series()
        {
            SeriesList = new System.Collections.Generic.List<Item<string, float>>();
        }
    }
}
