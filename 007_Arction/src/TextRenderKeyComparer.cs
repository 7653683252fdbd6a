/*
 * Lets hashed collections compare TextRenderKey through its own hash and EqualsKey, avoiding the
 * boxing that Equals(object) needs.
 */
using System.Collections.Generic;

internal class TextRenderKeyComparer : System.Collections.Generic.EqualityComparer<TextRenderKey>
{
    #region Constructor

    public TextRenderKeyComparer()
    {
    }

    #endregion

    #region Methods

    public override int GetHashCode(TextRenderKey obj)
    {
        return obj.GetHashCode();
    }

    public override bool Equals(TextRenderKey x, TextRenderKey y)
    {
        return x.EqualsKey(y);
    }

    #endregion
}
