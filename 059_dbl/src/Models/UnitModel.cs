using System.Collections.Generic;

namespace dbl.Models
{
    /// <summary>
    /// One unit of a job with the channels recorded for it.
    /// </summary>
    public class UnitModel
    {
        public int ID { get; set; }
        public string Name { get; set; }
        public string Type { get; set; }
        public string Description { get; set; }
        public string NameUser { get; set; }
        public string SerialNumber { get; set; }
        public string UID { get; set; }
        public List<ChannelModel> Channels { get; set; }

        public UnitModel(int id, string name, string type, string description, string nameUser, string serialNumber, string uid, List<ChannelModel> channels)
        {
            ID = id;
            Name = name;
            Type = type;
            Description = description;
            NameUser = nameUser;
            SerialNumber = serialNumber;
            UID = uid;
            Channels = channels;
        }
    }
}
