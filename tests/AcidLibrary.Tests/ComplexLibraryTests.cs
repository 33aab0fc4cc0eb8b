/*
 * Checks ComplexLibrary against fixed values: plain arithmetic on two numbers, each named function
 * called through reflection, and the text forms. Every complex result goes through Equal, which
 * compares to four decimal places.
 */
using System;
using Acid_Library;
using Xunit;

namespace AcidLibrary.Tests
{
    public class ComplexLibraryTests
    {
        static readonly ComplexLibrary C = new ComplexLibrary();

        static void Equal(double re, double im, ComplexRect r)
        {
            // Precision 4 means both sides are rounded to four decimals, so an expected 0.615385
            // matches a result of 0.61538.
            Assert.Equal(re, r.Real, 4);
            Assert.Equal(im, r.Imag, 4);
        }

        [Fact]
        public void ArithmeticOnTwoNumbers()
        {
            ComplexRect z = new ComplexRect(1, 2), w = new ComplexRect(2, 3);
            Equal(1, -2, C.Conjugate(z));
            // For 1+2j: norm 1² + 2² = 5, modulus √5 ≈ 2.2361, argument atan2(2, 1) ≈ 1.1071.
            Assert.Equal(new[] { 1, 2, 5, 2.2361, 1.1071 }, new[] { C.Re(z), C.Im(z), C.Norm(z), Math.Round(C.Modulus(z), 4), Math.Round(C.Argument(z), 4) });
            ComplexPol p = C.Polar(z);
            // The polar result is packed into a ComplexRect so Equal can compare it: the angle
            // goes in the real slot and the distance in the imaginary slot.
            Equal(1.1071, 2.2361, new ComplexRect(p.Angle, p.Distance));
            Equal(3, 5, C.Addition(z, w));
            Equal(-1, -1, C.Subtraction(z, w));
            // (1+2j)(2+3j) = 2 + 3j + 4j - 6 = -4 + 7j.
            Equal(-4, 7, C.Multiplication(z, w));
            // (1+2j)(2-3j) = 8 + j, and |2+3j|² = 13, giving 8/13 ≈ 0.615385 and 1/13 ≈ 0.076923.
            Equal(0.615385, 0.076923, C.Division(z, w));
        }

        // Sin(j), Tan(j), ACos(0.5), ASin(0.5), ATan(5+3j), Sqrt(-4) and Sqrt(0) were wrong; ACos(5-3j)
        // gave -ACos instead of the principal value.
        [Theory]
        [InlineData("Exp", 5, 3, -146.927914, 20.944066)]
        [InlineData("Log", 5, 3, 1.763180, 0.540420)]
        [InlineData("Log10", 5, 3, 0.765739, 0.234701)]
        [InlineData("Pow", 5, 3, -182.817773, 1319.671417)]
        [InlineData("Sqrt", -4, 0, 0, 2)]
        [InlineData("Sqrt", 0, 0, 0, 0)]
        [InlineData("Square", 5, 3, 16, 30)]
        [InlineData("Sin", 0, 1, 0, 1.175201)]
        [InlineData("Cos", 5, 3, 2.855815, 9.606383)]
        [InlineData("Tan", 0, 1, 0, 0.761594)]
        [InlineData("ASin", 0.5, 0, 0.523599, 0)]
        [InlineData("ACos", 0.5, 0, 1.047198, 0)]
        [InlineData("ACos", 5, -3, 0.546975, 2.452914)]
        [InlineData("ATan", 5, 3, 1.423679, 0.086569)]
        [InlineData("Sinh", 5, 3, -73.460622, 10.472509)]
        [InlineData("Cosh", 5, 3, -73.467292, 10.471558)]
        [InlineData("Tanh", 1, 1, 1.083923, 0.271753)]
        public void FunctionsGivePrincipalValues(string name, double re, double im, double expRe, double expIm)
        {
            ComplexRect z = new ComplexRect(re, im);
            var f = typeof(ComplexLibrary).GetMethod(name);
            // A method with two parameters gets z twice, so the Pow row computes (5+3j) raised to
            // (5+3j).
            Equal(expRe, expIm, (ComplexRect)f.Invoke(C, f.GetParameters().Length == 2 ? new object[] { z, z } : new object[] { z }));
        }

        [Fact]
        public void TextForm()
        {
            // Pins the exact text for a negative imaginary part and, on the next line, for both
            // parts negative.
            Assert.Equal("1j-2", C.GetString(new ComplexRect(1, -2)));
            Assert.Equal("m1jm2", C.GetStringM(new ComplexRect(-1, -2)));
        }
    }
}
