namespace ComponentAnalysisEditor
{
    /// <summary>
    /// The sample list as UIManager drives it.
    /// </summary>
    interface ISampleView
    {
        void AddSampleToList(Sample sample);
        void RemoveSmapleFromList(int index);
        void ClearSampleList();
        void SelectAllSamples();
        void ClearSampleSelection();
    }
}
