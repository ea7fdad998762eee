/*
 * Stores a formula as text and evaluates it against named values. On first use, or after Formula
 * changes, Parser turns the text into a tree of closures, and Evaluate caches that tree and calls
 * it with a dictionary built from the arguments. Syntax errors surface as FormatException when the
 * formula is first evaluated. A name with no supplied value throws ArgumentException only when the
 * closure that reads it runs.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

/// <summary>
/// A formula kept as text and evaluated with named arguments: numbers, names, + - * / ^
/// (power, right-associative), parentheses, unary minus and the functions min, max, round, clamp.
/// An empty formula evaluates to 0.
/// </summary>
[Serializable]
public class Expression
{
    public class Arg
    {
        public string Name;
        public double Value;

        public Arg(string _name, double _value)
        {
            Name = _name;
            Value = _value;
        }
    }

    public string Formula;

    /// <summary>
    /// Not serialized, so a deserialized Expression compiles again on its first Evaluate.
    /// </summary>
    [NonSerialized]
    private Func<Dictionary<string, double>, double> compiled;
    [NonSerialized]
    private string compiledFormula;

    public Expression()
    {
        Formula = string.Empty;
    }

    public Expression(string _formula)
    {
        Formula = _formula;
    }

    public bool IsEmpty
    {
        get { return string.IsNullOrWhiteSpace(Formula); }
    }

    public double Evaluate(params Arg[] _args)
    {
        // Comparing against compiledFormula catches edits made to the public Formula field after
        // compiling.
        if (compiled == null || compiledFormula != Formula)
        {
            // A formula of only whitespace counts as empty.
            compiled = IsEmpty ? (a => 0) : new Parser(Formula).Parse();
            compiledFormula = Formula;
        }
        var values = new Dictionary<string, double>();
        // When names repeat, the later argument wins.
        foreach (var arg in _args)
            values[arg.Name] = arg.Value;
        return compiled(values);
    }

    /// <summary>
    /// Rounds to the nearest whole number, halves away from zero.
    /// </summary>
    public int EvaluateToInt(params Arg[] _args)
    {
        return (int) Math.Round(Evaluate(_args), MidpointRounding.AwayFromZero);
    }

    public override string ToString()
    {
        return Formula;
    }

    /// <summary>
    /// Recursive descent: sum = product (('+'|'-') product)*, product = unary (('*'|'/') unary)*,
    /// unary = '-' unary | power, power = atom ('^' unary)?.
    /// </summary>
    private class Parser
    {
        private readonly string text;
        private int pos;

        public Parser(string _text)
        {
            text = _text;
        }

        public Func<Dictionary<string, double>, double> Parse()
        {
            // Parsing begins at the lowest precedence, and anything left after the top-level sum
            // is an error: "1 2" fails at the 2.
            var result = Sum();
            Skip();
            if (pos < text.Length)
                throw Error("unexpected '" + text[pos] + "'");
            return result;
        }

        private FormatException Error(string _message)
        {
            return new FormatException("Expression \"" + text + "\": " + _message + " at " + pos);
        }

        private void Skip()
        {
            while (pos < text.Length && char.IsWhiteSpace(text[pos]))
                pos++;
        }

        /// <summary>
        /// Whitespace is skipped before every token, so it may appear between any two tokens.
        /// </summary>
        private bool Take(char _c)
        {
            Skip();
            if (pos < text.Length && text[pos] == _c)
            {
                pos++;
                return true;
            }
            return false;
        }

        private Func<Dictionary<string, double>, double> Sum()
        {
            var left = Product();
            while (true)
            {
                // Copying left into l makes each closure capture the operand built so far;
                // capturing left itself would make the new closure call itself. Operators fold to
                // the left, so "8-3-2" is (8-3)-2 = 3.
                var l = left;
                if (Take('+'))
                {
                    var r = Product();
                    left = a => l(a) + r(a);
                }
                else if (Take('-'))
                {
                    var r = Product();
                    left = a => l(a) - r(a);
                }
                else
                    return left;
            }
        }

        private Func<Dictionary<string, double>, double> Product()
        {
            var left = Unary();
            while (true)
            {
                var l = left;
                if (Take('*'))
                {
                    var r = Unary();
                    left = a => l(a) * r(a);
                }
                else if (Take('/'))
                {
                    var r = Unary();
                    // Division follows double rules, so dividing by zero yields infinity or NaN
                    // instead of throwing.
                    left = a => l(a) / r(a);
                }
                else
                    return left;
            }
        }

        private Func<Dictionary<string, double>, double> Unary()
        {
            // Minus binds more loosely than ^, so "-2^2" parses as -(2^2) = -4.
            if (Take('-'))
            {
                var operand = Unary();
                return a => -operand(a);
            }
            if (Take('+'))
                return Unary();
            return Power();
        }

        private Func<Dictionary<string, double>, double> Power()
        {
            var b = Atom();
            if (!Take('^'))
                return b;
            // The exponent is parsed as a unary, which recurses into Power and makes ^
            // right-associative: "2^3^2" is 2^9 = 512, and "2^-1" is 0.5.
            var e = Unary();
            return a => Math.Pow(b(a), e(a));
        }

        private Func<Dictionary<string, double>, double> Atom()
        {
            Skip();
            if (pos >= text.Length)
                throw Error("unexpected end");
            if (Take('('))
            {
                var inner = Sum();
                if (!Take(')'))
                    throw Error("')' expected");
                return inner;
            }
            int start = pos;
            // Digits and dots are taken as one run and parsed with the invariant culture; a run
            // such as "1.2.3" is passed whole to double.Parse, which rejects it.
            if (char.IsDigit(text[pos]) || text[pos] == '.')
            {
                while (pos < text.Length && (char.IsDigit(text[pos]) || text[pos] == '.'))
                    pos++;
                double value = double.Parse(text.Substring(start, pos - start), CultureInfo.InvariantCulture);
                return a => value;
            }
            if (!char.IsLetter(text[pos]) && text[pos] != '_')
                throw Error("unexpected '" + text[pos] + "'");
            while (pos < text.Length && (char.IsLetterOrDigit(text[pos]) || text[pos] == '_'))
                pos++;
            string name = text.Substring(start, pos - start);
            // A name followed by '(' (spaces allowed) is a function call; any other name is looked
            // up at evaluation time.
            if (Take('('))
                return Call(name);
            return a =>
            {
                double value;
                if (!a.TryGetValue(name, out value))
                    throw new ArgumentException("Expression \"" + text + "\": no value for " + name);
                return value;
            };
        }

        private Func<Dictionary<string, double>, double> Call(string _name)
        {
            var args = new List<Func<Dictionary<string, double>, double>>();
            // An empty argument list is accepted here and then fails the count check.
            if (!Take(')'))
            {
                do
                    args.Add(Sum());
                while (Take(','));
                if (!Take(')'))
                    throw Error("')' expected");
            }
            Func<double[], double> f;
            int count;
            switch (_name)
            {
                case "min": f = v => Math.Min(v[0], v[1]); count = 2; break;
                case "max": f = v => Math.Max(v[0], v[1]); count = 2; break;
                // clamp(x, lo, hi): clamp(5, 0, 3) is 3 and clamp(-1, 0, 3) is 0.
                case "clamp": f = v => Math.Min(Math.Max(v[0], v[1]), v[2]); count = 3; break;
                // round(2.5) is 3 and round(-2.5) is -3.
                case "round": f = v => Math.Round(v[0], MidpointRounding.AwayFromZero); count = 1; break;
                default: throw Error("unknown function " + _name);
            }
            // The argument count is checked at parse time, so max(1) fails before any evaluation.
            if (args.Count != count)
                throw Error(_name + " takes " + count + " arguments");
            return a =>
            {
                // All arguments are evaluated, in order, on every call.
                var values = new double[args.Count];
                for (int i = 0; i < values.Length; i++)
                    values[i] = args[i](a);
                return f(values);
            };
        }
    }
}
