/*
 * Keyword generator for the current component; it contributes nothing beyond what the base engine
 * produces.
 */
using BRANELOR.Cyrarex.Util.Generic;
using System.Collections.Generic;

namespace BRANELOR.Cyrarex.Wind.Components
{
    public class CurrentEngine : BaseComponentEngine
    {
        public CurrentEngine(CurrentData data) : base(data)
        {
        }

        public override void GenerateKeywordContent(List<ContentBlockDescriptor> keywordContent)
        {
            base.GenerateKeywordContent(keywordContent);
        }
    }
}
