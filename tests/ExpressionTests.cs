/*
 * Checks the Expression formula evaluator on the game's formulas, on operator precedence and
 * signs, and on the exceptions thrown for bad formulas and missing arguments. Eval turns
 * name-value pairs into Expression.Arg values.
 */
using System;
using Xunit;

public class ExpressionTests
{
    static double Eval(string _formula, params (string, double)[] _args)
    {
        return new Expression(_formula).Evaluate(Array.ConvertAll(_args, a => new Expression.Arg(a.Item1, a.Item2)));
    }

    [Fact]
    public void EvaluatesTheGameFormulas()
    {
        Assert.Equal(30, new Expression("i * 10").EvaluateToInt(new Expression.Arg("i", 3)));
        // 60 + 3*60 = 240 is under the cap; with C = 500, 60 + 30000 is cut to 18000 by min.
        Assert.Equal(240, Eval("min(60 + C*60, 18000)", ("C", 3)));
        Assert.Equal(18000, Eval("min(60 + C*60, 18000)", ("C", 500)));
        // With R and L both 1, R*3 + L^1.3 is 3 + 1, so 50 + 25*4 = 150. The next line compares to
        // 9 decimals because the power is not exact.
        Assert.Equal(150, Eval("50 + 25*(R*3+L^1.3)", ("R", 1), ("L", 1)));
        Assert.Equal(50 + 25 * (1.5 + Math.Pow(4, 1.3)), Eval("50 + 25*(R*3+L^1.3)", ("R", 0.5), ("L", 4)), 9);
        // 100*2 / (4*4) = 12.5, and an empty formula evaluates to 0.
        Assert.Equal(12.5, Eval("PF * S / (SF * P)", ("PF", 100), ("S", 2), ("SF", 4), ("P", 4)));
        Assert.Equal(0, new Expression(string.Empty).Evaluate());
    }

    [Fact]
    public void FollowsPrecedenceAndSigns()
    {
        Assert.Equal(7, Eval("1 + 2 * 3"));
        // Unary minus binds looser than ^, so -2^2 is -(4). ^ groups from the right, so 2^3^2 is
        // 2^9, and division groups from the left, so 8/4/2 is 1.
        Assert.Equal(-4, Eval("-2^2"));
        Assert.Equal(512, Eval("2^3^2"));
        Assert.Equal(0.5, Eval("2^-1"));
        Assert.Equal(1, Eval("8 / 4 / 2"));
        Assert.Equal(-1, Eval("--1 - 2"));
        Assert.Equal(5, Eval("clamp(x, 0, 5)", ("x", 9)));
        // EvaluateToInt rounds halves away from zero: 2.5 gives 3 and -2.5 gives -3.
        Assert.Equal(3, new Expression("2.5").EvaluateToInt());
        Assert.Equal(-3, new Expression("-2.5").EvaluateToInt());
    }

    [Fact]
    public void ReportsBadFormulasAndMissingArguments()
    {
        // A needed argument that was not given throws ArgumentException. Syntax errors, unknown
        // functions such as avg and a wrong argument count throw FormatException.
        Assert.Throws<ArgumentException>(() => Eval("L + 1"));
        Assert.Throws<FormatException>(() => Eval("(1 + 2"));
        Assert.Throws<FormatException>(() => Eval("1 +"));
        Assert.Throws<FormatException>(() => Eval("2 $ 3"));
        Assert.Throws<FormatException>(() => Eval("avg(1, 2)"));
        Assert.Throws<FormatException>(() => Eval("min(1)"));
    }
}
