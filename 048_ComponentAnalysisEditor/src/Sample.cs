/*
 * Holds one sample's compound data in list order and, after UpdateMap, a lookup by compound id;
 * GetCompoundData returns null when the id is absent or the map has not been built yet.
 */
using System.Collections.Generic;

namespace ComponentAnalysisEditor
{
    public class Sample
    {
        public string Name { get; set; }
        public List<CompoundData> Data { get; set; }
        private Dictionary<int, CompoundData> DataMap { get; set; }

        public Sample(string name, List<CompoundData> data)
        {
            this.Name = name;
            this.Data = data;
        }

        /// <summary>
        /// Rebuilds the lookup from Data; Dictionary.Add throws when two entries share a compound
        /// id.
        /// </summary>
        public void UpdateMap()
        {
            DataMap = new Dictionary<int, CompoundData>();

            for (int i = 0; i < Data.Count; i++)
            {
                DataMap.Add(Data[i].Compound.Id, Data[i]);
            }
        }
        public CompoundData GetCompoundData(int id)
        {
            try
            {
                return DataMap[id];
            }
            catch
            {
                return null;
            }
        }
    }

    

    internal class SampleMetaData
    {
        
    }
}
