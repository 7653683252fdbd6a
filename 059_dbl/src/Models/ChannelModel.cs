namespace dbl.Models
{
    /// <summary>
    /// One logged channel of a unit: its description and the value written with the next record.
    /// </summary>
    public class ChannelModel
    {
        public enum Filters
        {
            NoDisplay
        }

        public string ID { get; set; }
        public string Name { get; set; }
        public string Unit { get; set; }
        public string NameUser { get; set; }
        public string Description { get; set; }
        public int DecimalPlaces { get; set; }
        public Filters Filter { get; set; }
        public float Value { get; set; }

        public ChannelModel(string id, string name, string unit, string nameUser, string description, int decimalPlaces, Filters filter)
        {
            ID = id;
            Name = name;
            Unit = unit;
            NameUser = nameUser;
            Description = description;
            DecimalPlaces = decimalPlaces;
            Filter = filter;
        }
    }
}
