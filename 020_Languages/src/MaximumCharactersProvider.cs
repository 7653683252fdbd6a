/*
 * Stores one unsigned character limit, which callers read and overwrite without any checks.
 */
using System;

namespace Languages
{
    public class MaximumCharactersProvider
    {
        /// <summary>
        /// Starts at zero until the setter is first called.
        /// </summary>
        private UInt32 _MaximumCharacters;
        public UInt32 MaximumCharacters
        {
            get { return _MaximumCharacters; }
            set 
            {
                _MaximumCharacters = value;
            }
        }
    }
}
