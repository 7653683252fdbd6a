/*
 * Keyword generator for the aerofoil component; it adds nothing of its own and passes the whole
 * call to the base engine.
 */
using BRANELOR.Cyrarex.Util.Generic;
using System.Collections.Generic;

namespace BRANELOR.Cyrarex.Wind.Components
{
    public class AerofoilEngine : BaseComponentEngine
    {
        public AerofoilEngine(AerofoilData data) : base(data)
        {
        }

        public override void GenerateKeywordContent(List<ContentBlockDescriptor> keywordContent)
        {
            base.GenerateKeywordContent(keywordContent);
        }
    }
}
