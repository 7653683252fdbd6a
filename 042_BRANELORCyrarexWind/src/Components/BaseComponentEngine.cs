/*
 * Tracks keyword generation for one component. The engine keeps the component data it works from,
 * a GenerationState that gates further work, and the list of ContentBlockDescriptor blocks it has
 * produced; Reset empties that list and returns the state to None before a new run.
 */
using System.Collections.Generic;

namespace BRANELOR.Cyrarex.Wind.Components
{
    /// <summary>
    /// Base for turning a component into Cyrarex keyword text; the separators are comment lines
    /// beginning with "C".
    /// </summary>
    public abstract class BaseComponentEngine : IComponentEngine
    {
        public const string BLOCK_SEPARATOR = "C ======================================================================";
        public const string SECTOR_SEPARATOR = "C ----------------------------------------------------------------------";
        public const string COMMENT_SEPARATOR = "C **********************************************************************";

        #region Public Properties

        public BaseComponentData ComponentData { get; private set; }
        public GenerationStates GenerationState { get; protected set; }
        /// <summary>
        /// True while nothing or only part has been generated; once the state is Complete, Reset is
        /// needed before CanGenerate is true again.
        /// </summary>
        public bool CanGenerate
        {
            get 
            {
                return GenerationStates.None == GenerationState || GenerationStates.Partial == GenerationState;
            }
        }

        public List<ContentBlockDescriptor> GeneratedContent { get; private set; }

        #endregion

        public BaseComponentEngine( BaseComponentData componentData )
        {
            GenerationState = GenerationStates.None;
            this.ComponentData = componentData;

            GeneratedContent = new List<ContentBlockDescriptor>();
        }

        public void Reset()
        {
            GeneratedContent.Clear();
            GenerationState = GenerationStates.None;
        }

        #region Methods

        /// <summary>
        /// The base version adds nothing to keywordContent and only marks generation Complete.
        /// </summary>
        public virtual void GenerateKeywordContent( List<ContentBlockDescriptor> keywordContent )
        {
            GenerationState = GenerationStates.Complete;
        }
        #endregion
    }
}
