/*
 * Builds one dynamic-analysis LOAD CASE block under the AERODYN DRIVER keyword from the wind speed
 * and shear exponent. Repeat calls after completion or an error add nothing.
 */
using BRANELOR.Cyrarex.Util.Generic;
using System.Collections.Generic;

namespace BRANELOR.Cyrarex.Wind.Components
{
    /// <summary>
    /// Generates the keyword content for the Wind Component.
    /// </summary>
    public class WindEngine : BaseComponentEngine
    {
        public WindData Data => ComponentData as WindData;

        public WindEngine(WindData data) : base(data)
        {
        }

        public override void GenerateKeywordContent(List<ContentBlockDescriptor> keywordContent)
        {
            if (GenerationState == GenerationStates.Complete || GenerationState == GenerationStates.Error)
                return;

            GeneratedContent.Add(GenerateAerodynDriverContent());
            keywordContent.AddRange(GeneratedContent);

            GenerationState = GenerationStates.Complete;
        }

        private ContentBlockDescriptor GenerateAerodynDriverContent()
        {
            var result = new ContentBlockDescriptor("LOAD CASE", "AERODYN DRIVER",
                Components.AnalysisTypes.Dynamic, ComponentData.ComponentType);
            // Example: speed 11.4 and exponent 0.14 give " WIND SPEED=<11.4 m/s>" and " SHEAR
            // EXPONENT=0.14". A null value prints as nothing, giving " WIND SPEED=< m/s>".
            result.AddContent($" WIND SPEED=<{Data.WindSpeed} m/s>", $" SHEAR EXPONENT={Data.ShearExponent}");
            return result;
        }
    }
}
