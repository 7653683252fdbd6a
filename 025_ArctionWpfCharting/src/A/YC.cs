// Written from its caller (the chart's event OW, declared with this delegate and raised nowhere in the source).
namespace A
{
    internal delegate void YC(object sender, System.EventArgs e);
}
