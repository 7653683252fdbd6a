using System.Collections.Generic;

namespace ComponentAnalysisEditor
{
    /// <summary>
    /// The compound list as UIManager drives it.
    /// </summary>
    interface ICompoundView
    {
        void AddCompoundToList(Compound compound);
        void AddRangeCompoundToList(Compound[] compounds);
        void RemoveCompoundFromList(int index);
        void ClearCompoundList();
        void UpdateCompoundListParam(List<CompoundData> data);
        void SaveTmpSelected();
        void ApplyTempSelected();
    }
}
