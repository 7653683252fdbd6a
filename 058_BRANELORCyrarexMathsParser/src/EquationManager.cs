namespace BRANELOR.Cyrarex.MathsParser
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;

    /// <summary>
    /// Evaluates keyword-file equations: numbers, parameters written as {name} or name, the
    /// operators + - * / ^, brackets and the functions sin, cos, tan, sqrt, abs, exp, ln, log and pi
    /// (angles in degrees). A lone {name} evaluates to the parameter's value, text included.
    /// </summary>
    public static class EquationManager
    {
        public static EqValue EvaluateExpression(string expression, Dictionary<string, EqValue> parameters, out bool success, out string errorMessage)
        {
            success = false;
            errorMessage = null;
            if (string.IsNullOrWhiteSpace(expression))
            {
                errorMessage = "Empty expression.";
                return null;
            }

            string text = expression.Trim();
            if (text.StartsWith("=[") && text.EndsWith("]")) { text = text.Substring(2, text.Length - 3); }

            try
            {
                var parser = new Parser(text, parameters ?? new Dictionary<string, EqValue>());
                EqValue result = parser.Parse();
                success = true;
                return result;
            }
            catch (FormatException ex)
            {
                errorMessage = string.Format("Cannot evaluate '{0}': {1}", expression, ex.Message);
                return null;
            }
        }

        private sealed class Parser
        {
            private readonly string _text;
            private readonly Dictionary<string, EqValue> _parameters;
            private int _pos;

            public Parser(string text, Dictionary<string, EqValue> parameters)
            {
                _text = text;
                _parameters = parameters;
            }

            public EqValue Parse()
            {
                EqValue value = Sum();
                SkipBlanks();
                if (_pos < _text.Length) { throw new FormatException(string.Format("unexpected '{0}'", _text[_pos])); }
                return value;
            }

            private EqValue Sum()
            {
                EqValue left = Product();
                while (true)
                {
                    SkipBlanks();
                    if (Take('+')) { left = new EqValue(Number(left) + Number(Product())); }
                    else if (Take('-')) { left = new EqValue(Number(left) - Number(Product())); }
                    else { return left; }
                }
            }

            private EqValue Product()
            {
                EqValue left = Power();
                while (true)
                {
                    SkipBlanks();
                    if (Take('*')) { left = new EqValue(Number(left) * Number(Power())); }
                    else if (Take('/'))
                    {
                        double divisor = Number(Power());
                        if (divisor == 0) { throw new FormatException("division by zero"); }
                        left = new EqValue(Number(left) / divisor);
                    }
                    else { return left; }
                }
            }

            private EqValue Power()
            {
                EqValue left = Unary();
                SkipBlanks();
                if (Take('^')) { return new EqValue(Math.Pow(Number(left), Number(Power()))); }
                return left;
            }

            private EqValue Unary()
            {
                SkipBlanks();
                if (Take('-')) { return new EqValue(-Number(Unary())); }
                if (Take('+')) { return new EqValue(Number(Unary())); }
                return Primary();
            }

            private EqValue Primary()
            {
                SkipBlanks();
                if (_pos >= _text.Length) { throw new FormatException("expression ends too early"); }
                char c = _text[_pos];
                if (Take('('))
                {
                    EqValue inner = Sum();
                    SkipBlanks();
                    if (!Take(')')) { throw new FormatException("missing ')'"); }
                    return inner;
                }
                if (Take('{'))
                {
                    int close = _text.IndexOf('}', _pos);
                    if (close < 0) { throw new FormatException("missing '}'"); }
                    string name = _text.Substring(_pos, close - _pos).Trim();
                    _pos = close + 1;
                    return Lookup(name);
                }
                if (char.IsDigit(c) || c == '.')
                {
                    int start = _pos;
                    while (_pos < _text.Length && (char.IsDigit(_text[_pos]) || _text[_pos] == '.')) { _pos++; }
                    if (_pos < _text.Length && (_text[_pos] == 'e' || _text[_pos] == 'E'))
                    {
                        _pos++;
                        if (_pos < _text.Length && (_text[_pos] == '+' || _text[_pos] == '-')) { _pos++; }
                        while (_pos < _text.Length && char.IsDigit(_text[_pos])) { _pos++; }
                    }
                    double number;
                    if (!double.TryParse(_text.Substring(start, _pos - start), NumberStyles.Float, CultureInfo.InvariantCulture, out number))
                    {
                        throw new FormatException(string.Format("bad number '{0}'", _text.Substring(start, _pos - start)));
                    }
                    return new EqValue(number);
                }
                if (char.IsLetter(c) || c == '_')
                {
                    int start = _pos;
                    while (_pos < _text.Length && (char.IsLetterOrDigit(_text[_pos]) || _text[_pos] == '_')) { _pos++; }
                    string name = _text.Substring(start, _pos - start);
                    SkipBlanks();
                    if (Take('('))
                    {
                        double argument = Number(Sum());
                        SkipBlanks();
                        if (!Take(')')) { throw new FormatException("missing ')'"); }
                        return new EqValue(Function(name, argument));
                    }
                    if (name.Equals("pi", StringComparison.OrdinalIgnoreCase) && !_parameters.ContainsKey(name)) { return new EqValue(Math.PI); }
                    return Lookup(name);
                }
                throw new FormatException(string.Format("unexpected '{0}'", c));
            }

            private EqValue Lookup(string name)
            {
                foreach (var pair in _parameters)
                {
                    if (pair.Key.Equals(name, StringComparison.OrdinalIgnoreCase) && pair.Value != null) { return pair.Value; }
                }
                throw new FormatException(string.Format("unknown parameter '{0}'", name));
            }

            private static double Function(string name, double x)
            {
                double radians = x * Math.PI / 180.0;
                switch (name.ToLowerInvariant())
                {
                    case "sin": return Math.Sin(radians);
                    case "cos": return Math.Cos(radians);
                    case "tan": return Math.Tan(radians);
                    case "sqrt": return Math.Sqrt(x);
                    case "abs": return Math.Abs(x);
                    case "exp": return Math.Exp(x);
                    case "ln": return Math.Log(x);
                    case "log": return Math.Log10(x);
                }
                throw new FormatException(string.Format("unknown function '{0}'", name));
            }

            private static double Number(EqValue value)
            {
                if (!value.IsNumber) { throw new FormatException(string.Format("'{0}' is not a number", value.StringValue)); }
                return value.NumberValue;
            }

            private bool Take(char c)
            {
                if (_pos < _text.Length && _text[_pos] == c) { _pos++; return true; }
                return false;
            }

            private void SkipBlanks()
            {
                while (_pos < _text.Length && char.IsWhiteSpace(_text[_pos])) { _pos++; }
            }
        }
    }
}
