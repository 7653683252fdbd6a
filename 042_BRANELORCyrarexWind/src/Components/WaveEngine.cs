/*
 * Turns a WaveData into two LOAD CASE keyword blocks, one for regular waves and one for JONSWAP
 * waves, both marked for dynamic analysis. Generation runs once: after completion or an error, the
 * call returns without adding anything.
 */
using BRANELOR.Cyrarex.Util.Generic;
using System.Collections.Generic;

namespace BRANELOR.Cyrarex.Wind.Components
{
    public class WaveEngine : BaseComponentEngine
    {
        public WaveData Data => ComponentData as WaveData;

        public WaveEngine(WaveData data) : base(data)
        {
        }

        public override void GenerateKeywordContent(List<ContentBlockDescriptor> keywordContent)
        {
            // A second call after Complete returns before GeneratedContent is appended to
            // keywordContent again.
            if (GenerationState == GenerationStates.Complete ||
                GenerationState == GenerationStates.Error)
            {
                return;
            }

            GeneratedContent.Add(GenerateRegularWaveContent(), GenerateJonswapWaveContent());
            keywordContent.AddRange(GeneratedContent);

            GenerationState = GenerationStates.Complete;
        }

        private ContentBlockDescriptor GenerateRegularWaveContent()
        {
            var result = new ContentBlockDescriptor("LOAD CASE", "WAVE-REGULAR",
                Components.AnalysisTypes.Dynamic, ComponentData.ComponentType);
            foreach (var wave in Data.RegularWaves)
            {
                // Example: amplitude 1.5, period 8, direction 0 and phase 90 give " <1.5 m>, <8
                // s>, <0 deg>, <90 deg>".
                result.AddContent($" <{wave.Amplitude} m>, <{wave.Period} s>, <{wave.Direction} deg>, <{wave.Phase} deg>");
            }
            return result;
        }

        private ContentBlockDescriptor GenerateJonswapWaveContent()
        {
            var result = new ContentBlockDescriptor("LOAD CASE", "WAVE-JONSWAP",
                Components.AnalysisTypes.Dynamic, ComponentData.ComponentType);
            // With no JONSWAP waves the header line is left out and the block stays empty.
            if (Data.JonswapWaves.Count > 0)
            {
                result.AddContent(@" FREQUENCY=AREA, SPEC=HSTPGAMMA");
                foreach (var wave in Data.JonswapWaves)
                {
                    result.AddContent($" <{wave.Hs} m>, <{wave.Tp} s>, {wave.Peakedness}, <{wave.MaxFrequencyIncrement} Hz>, <{wave.CutOffFrequency} Hz>, {wave.NumberOfHarmonics}, {wave.NumberOfWaveDirections}, <{wave.DominantDirection} deg>, {wave.WaveSpreadingExponent}");
                }
            }
            return result;
        }
    }
}
