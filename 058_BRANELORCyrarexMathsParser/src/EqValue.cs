namespace BRANELOR.Cyrarex.MathsParser
{
    using System.Globalization;

    /// <summary>
    /// The value of a parameter or of an evaluated equation: a number or a piece of text.
    /// </summary>
    public class EqValue
    {
        public EqValue(double number)
        {
            IsNumber = true;
            NumberValue = number;
            StringValue = number.ToString("R", CultureInfo.InvariantCulture);
        }

        public EqValue(string text)
        {
            double number;
            IsNumber = double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out number);
            NumberValue = IsNumber ? number : double.NaN;
            StringValue = text;
        }

        public bool IsNumber { get; private set; }

        public double NumberValue { get; private set; }

        public string StringValue { get; private set; }
    }
}
