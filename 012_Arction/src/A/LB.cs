/*
 * Holds an ID value OB and a DD value PB in the inherited B storage under DK.B keys; its M calls
 * DK.B with a different argument than JB and KB.
 */
using \u0041;

namespace A
{
  internal class LB : HB
  {
    public LB()
      : base()
    {
    }

    public override string M
    {
      get
      {
        return DK.B(14194);
      }
    }

    public ID OB
    {
      get
      {
        return (ID) B[DK.B(14203)];
      }
      set
      {
        B[DK.B(14203)] = (object) value;
      }
    }

    public DD PB
    {
      get
      {
        return (DD) B[DK.B(14206)];
      }
      set
      {
        B[DK.B(14206)] = (object) value;
      }
    }
  }
}
