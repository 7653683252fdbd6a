/// <summary>
/// Exception that keeps a caller-supplied description in its own property, leaving the base Message
/// at its default.
/// </summary>
internal class ArrayListException : System.Exception {
    private string description;
    
    public ArrayListException(string description) {
        this.description = description;
    }
    
    public string Description {
        get {
            return description;
        }
    }
}
