namespace A
{
    /// <summary>
    /// Exception carrying an error text and a debug string.
    /// </summary>
    class ShapeException : System.Exception
    {
        /// <summary>
        /// Error constructor.
        /// </summary>
        /// <param name="errorText">Error message.</param>
        /// <param name="debugString">Detailed error description.</param>
        public ShapeException(string errorText, string debugString)
        {
            // The base Exception is built with no message, so Message holds the default text;
            // callers read ErrorText for the given text.
            this.errorText = errorText;
            this.debugString = debugString;
        }
        /// <summary>
        /// Error constructor.
        /// </summary>
        /// <param name="errorText">Error message.</param>
        public ShapeException(string errorText)
        {
            this.errorText = errorText;
            // Set to an empty string rather than null so DebugString never returns null from this
            // constructor.
            this.debugString = "";
        }
        private string errorText;
        private string debugString;
        public string ErrorText
        {
            get
            {
                return errorText;
            }
        }

        public string DebugString
        {
            get
            {
                return debugString;
            }
        }
    }
}
