/*
 * Holds the title, units, format, value and scale of a range label. Reset sets Value to
 * double.MinValue and Scale to 1, and Clone copies all five fields.
 */
namespace Arction.WinForms.Charting.Internal
{
	internal class ValueRangeLabel
	{
		public string Title = "";

		public string Units = global::A.HM.C(5796);

		public string Format = global::A.HM.C(32951);

		public double Value = double.MinValue;

		public double Scale;

		public ValueRangeLabel()
		{
			this.Reset();
		}

		public void Reset()
		{
			this.Value = double.MinValue;
			this.Scale = 1.0;
		}

		internal ValueRangeLabel Clone()
		{
			return new ValueRangeLabel
			{
				Title = this.Title,
				Value = this.Value,
				Units = this.Units,
				Format = this.Format,
				Scale = this.Scale
			};
		}
	}
}
