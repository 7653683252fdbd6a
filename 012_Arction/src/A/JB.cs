/*
 * Keeps every value in the B storage inherited from HB under a key from DK.B, with no fields of
 * its own. The constructors set text P or reference O, and optionally MB and NB, through the same
 * property setters, so they store exactly what a later assignment would.
 */
using \u0041;

namespace A
{
  internal class JB : HB, IB
  {
    public JB()
      : base()
    {
    }

    public JB(MD reference)
    {
      this.O = reference;
    }

    public JB(string text)
    {
      this.P = text;
    }

    public JB(ED start, ED end, MD reference)
    {
      this.O = reference;
      this.MB = start;
      this.NB = end;
    }

    public JB(ED start, ED end, string text)
    {
      this.P = text;
      this.MB = start;
      this.NB = end;
    }

    /// <summary>
    /// Reports the result of DK.B(14136) as M; KB makes the same call.
    /// </summary>
    public override string M
    {
      get
      {
        return DK.B(14136);
      }
    }

    public ED KB
    {
      get
      {
        return ReadEdAttribute(DK.B(14143));
      }
      set
      {
        B[DK.B(14143)] = (object) value;
      }
    }

    public ED LB
    {
      get
      {
        return ReadEdAttribute(DK.B(14154));
      }
      set
      {
        B[DK.B(14154)] = (object) value;
      }
    }

    public ED MB
    {
      get
      {
        return ReadEdAttribute(DK.B(14167));
      }
      set
      {
        B[DK.B(14167)] = (object) value;
      }
    }

    public ED NB
    {
      get
      {
        return ReadEdAttribute(DK.B(14170));
      }
      set
      {
        B[DK.B(14170)] = (object) value;
      }
    }

    /// <summary>
    /// The getter wraps this object in a new MD on every read, and the setter passes this object to
    /// the given MD's J, so assigning null throws.
    /// </summary>
    public MD O
    {
      get
      {
        return new MD((HB) this);
      }
      set
      {
        value.J(this);
      }
    }

    public string P
    {
      get
      {
        return (string) B[DK.B(14173)];
      }
      set
      {
        B[DK.B(14173)] = (object) value;
      }
    }
  }
}
