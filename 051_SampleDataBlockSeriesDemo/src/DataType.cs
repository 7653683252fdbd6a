/*
 * Enumerates three kinds of sample data, numbered from 1.
 */
namespace SampleDataBlockSeriesDemo
{
    public enum DataType
    {
        Random = 1,
        EEG,
        ECG
    }
}
