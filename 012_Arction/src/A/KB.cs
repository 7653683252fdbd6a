/*
 * Stores the same attributes as JB under the same DK.B keys, with the first one exposed as at,
 * plus a string FB under its own key. All values live in the inherited B storage, and the
 * constructors assign them through the property setters.
 */
using \u0041;

namespace A
{
  internal class KB : HB, IB
  {
    public KB()
      : base()
    {
    }

    public KB(MD reference)
    {
      this.O = reference;
    }

    public KB(ED start, ED end, MD reference)
    {
      this.O = reference;
      this.MB = start;
      this.NB = end;
    }

    public KB(string text)
    {
      this.P = text;
    }

    public KB(ED start, ED end, string text)
    {
      this.P = text;
      this.MB = start;
      this.NB = end;
    }

    /// <summary>
    /// M makes the same DK.B(14136) call as JB, so both classes report the same M.
    /// </summary>
    public override string M
    {
      get
      {
        return DK.B(14136);
      }
    }

    public ED at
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
    /// FB casts the stored entry to string, so a non-string value under that key makes the getter
    /// throw InvalidCastException.
    /// </summary>
    public string FB
    {
      get
      {
        return (string) B[DK.B(14056)];
      }
      set
      {
        B[DK.B(14056)] = (object) value;
      }
    }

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
