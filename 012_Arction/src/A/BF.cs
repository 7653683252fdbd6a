/*
 * BF derives from HB and exposes four ED values. Each value is stored in B under its own key and
 * read back through ReadEdAttribute. M returns a fixed string, and the four-argument constructor
 * assigns the values in order.
 */
namespace A {
    internal class BF : HB {
        public BF() { }
        public BF(ED first, ED second, ED third, ED fourth) {
            UB = first;
            VB = second;
            WB = third;
            XB = fourth;
        }
        public override string M { get { return DK.B(39276); } }
        public ED UB { get { return ReadEdAttribute(DK.B(39291)); } set { B[DK.B(39291)] = value; } }
        public ED VB { get { return ReadEdAttribute(DK.B(39296)); } set { B[DK.B(39296)] = value; } }
        public ED WB { get { return ReadEdAttribute(DK.B(39301)); } set { B[DK.B(39301)] = value; } }
        public ED XB { get { return ReadEdAttribute(DK.B(39306)); } set { B[DK.B(39306)] = value; } }
    }
}
