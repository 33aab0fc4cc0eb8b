using System;

namespace Acid_Library
{
    /// <summary>
    /// Coordinated stored in polar coordinates
    /// </summary>
    public struct ComplexPol
    {
        /// <summary>
        /// Angle is in radians, as produced by Argument, and Distance is the modulus. The
        /// constructor does not normalise or check either value.
        /// </summary>
        public ComplexPol(double A, double D)
        {
            Angle = A; Distance = D;
        }
        public double Angle;
        public double Distance;
    }
    /// <summary>
    /// Complex number stored in rectangular coordinates
    /// </summary>
    public struct ComplexRect
    {
        /// <summary>
        /// Real is the real part and Imag the imaginary part, a + bj.
        /// </summary>
        public ComplexRect(double R, double I)
        {
            Real = R; Imag = I;
        }
        public double Real;
        public double Imag;
    }
    /// <summary>
    /// Provides a complete set of functions to operator
    /// on complex numbers
    /// </summary>
    public class ComplexLibrary
    {
        public ComplexLibrary() { }
        #region Functions
        /// <summary>
        /// Get Conjugate of complex number
        /// </summary>
        /// <param name="z">Conjugate(a+bj) = (a-bj)</param>
        /// <returns></returns>
        public ComplexRect Conjugate(ComplexRect z)
        {
            return new ComplexRect(z.Real, -z.Imag);
        }
        /// <summary>
        /// Returns the real part of a complex number
        /// </summary>
        /// <param name="z"></param>
        /// <returns></returns>
        public double Re(ComplexRect z)
        {
            return z.Real;
        }
        /// <summary>
        /// Gets the imaginary part of a complex number
        /// </summary>
        /// <param name="z"></param>
        /// <returns></returns>
        public double Im(ComplexRect z)
        {
            return z.Imag;
        }
        /// <summary>
        /// Gets the square of the absolute value of z
        /// </summary>
        /// <param name="z">Norm(z) = ((a*a)+(b*b))</param>
        /// <returns>SQR(a)+SQR(b)</returns>
        public double Norm(ComplexRect z)
        {
            // This is the square of Modulus, without the square root. It can overflow to infinity
            // for parts above about 1.3e154.
            return (z.Real * z.Real) + (z.Imag * z.Imag);
        }
        /// <summary>
        /// Gets the absolute value of z
        /// </summary>
        /// <param name="z">Modulus(a+bj) = sqrt((a*a)+(b*b))</param>
        /// <returns>SQRT(SQR(a)+SQR(b))</returns>
        public double Modulus(ComplexRect z)
        {
            return Math.Sqrt(z.Real * z.Real + z.Imag * z.Imag);
        }
        /// <summary>
        /// Gets the argument of a complex number 
        /// </summary>
        /// <param name="z">Argument(a+bj) = Rad[Tan-1(b/a)]</param>
        /// <returns></returns>
        public double Argument(ComplexRect z)
        {
            // Atan2 picks the quadrant from the signs of both parts, so the result lies in (-pi,
            // pi]. For z = 0 it returns 0 rather than throwing.
            return Math.Atan2(z.Imag, z.Real);
        }
        /// <summary>
        /// Returns the polar coordinates of a
        /// rectangular coordinate
        /// </summary>
        /// <param name="z">Polar(a+bj) = [Angle(Radians), Distance]</param>
        /// <returns>[(Rad[Tan-1(b/a)], sqrt((a*a)+(b*b)]</returns>
        public ComplexPol Polar(ComplexRect z)
        {
            double Theta = Argument(z);
            double R = Modulus(z);
            return new ComplexPol(Theta, R);
        }
        #endregion
        #region Math Section
        /// <summary>
        /// Adds to complex numbers
        /// </summary>
        /// <param name="z">1 + 2j</param>
        /// <param name="w">2 + 3j</param>
        /// <returns>Addition(z, w): 3 + 5j</returns>
        public ComplexRect Addition(ComplexRect z, ComplexRect w)
        {
            return new ComplexRect(z.Real + w.Real, z.Imag + w.Imag);
        }
        /// <summary>
        /// Subtracts complex number two from complex
        /// number one
        /// </summary>
        /// <param name="z">1 + 2j</param>
        /// <param name="w">2 + 3j</param>
        /// <returns>Subtraction(z, w): -1m1j</returns>
        public ComplexRect Subtraction(ComplexRect z, ComplexRect w)
        {
            return new ComplexRect(z.Real - w.Real, z.Imag - w.Imag);
        }
        /// <summary>
        /// Multiplies two complex numbers
        /// </summary>
        /// <param name="z">1 + 2j</param>
        /// <param name="w">2 + 3j</param>
        /// <returns>Multiplication(z, w): -4 + 7j</returns>
        public ComplexRect Multiplication(ComplexRect z, ComplexRect w)
        {
            return new ComplexRect(z.Real * w.Real - z.Imag * w.Imag, z.Real * w.Imag + z.Imag * w.Real);
        }
        /// <summary>
        /// Divides complex number one by number two
        /// </summary>
        /// <param name="z">1 + 2j</param>
        /// <param name="w">2 + 3j</param>
        /// <returns>Division(z, w): 0.6153846153846154 + 0.07692307692307693j</returns>
        public ComplexRect Division(ComplexRect z, ComplexRect w)
        {
            // This is the squared modulus of the divisor, the same value Norm(w) returns. Example:
            // for w = 2 + 3j, temp = 4 + 9 = 13.
            double temp = (w.Real * w.Real + w.Imag * w.Imag) ;
            // The result is z times the conjugate of w, divided by |w|^2. When w is zero, temp is
            // zero and both parts come out as NaN or infinity; no exception is thrown.
            return new ComplexRect((z.Real * w.Real + z.Imag * w.Imag) / temp, (z.Imag * w.Real - z.Real * w.Imag) / temp);
        }
        /// <summary>
        /// Gets the cosine of a complex number
        /// </summary>
        /// <param name="z">5 + 3j</param>
        /// <returns>Cos(z): -5.114229068444527m5.019176985231098j</returns>
        /// <remarks>Accurate</remarks>
        public ComplexRect Cos(ComplexRect z)
        {
            // cos(z) = (e^(iz) + e^(-iz)) / 2, and iz = -Imag + Real*j, so the argument is built
            // directly rather than by calling Multiplication.
            ComplexRect ExpPos = Exp(new ComplexRect(-z.Imag, z.Real));
            ComplexRect ExpNeg = Exp(new ComplexRect(z.Imag, -z.Real));
            return new ComplexRect(0.5 * (ExpPos.Real + ExpNeg.Real), 0.5 * (ExpPos.Imag + ExpNeg.Imag));
        }
        /// <summary>
        /// Returns the arccosine of a complex 
        /// number
        /// </summary>
        /// <param name="z">Acos(5 + 3j): 0.5469745802831137 - 2.452913742502812j</param>
        /// <returns></returns>
        /// <remarks>Accurate</remarks>
        public ComplexRect ACos(ComplexRect z)
        {
            // This computes -j * Log(z + j * sqrt(1 - z^2)), whose real part lies in [0, pi]. The
            // results on each branch cut follow from the principal branches of Sqrt and Log.
            return Multiplication(new ComplexRect(0, -1), Log(Addition(z, Multiplication(new ComplexRect(0, 1), Sqrt(Subtraction(new ComplexRect(1, 0), Square(z)))))));
        }
        /// <summary>
        /// Returns the hyperbolic cosine of a complex
        /// number
        /// </summary>
        /// <param name="z">Cosh(5 + 3j): 54.269292792272628 - 30.301029634809193j</param>
        /// <returns></returns>
        /// <remarks>Accurate</remarks>
        public ComplexRect Cosh(ComplexRect z)
        {
            ComplexRect ExpPos = Exp(z);
            // cosh(z) = (e^z + e^-z) / 2. For large |Real|, one of the exponentials overflows to
            // infinity.
            ComplexRect ExpNeg = Exp(new ComplexRect(-z.Real, -z.Imag));
            return new ComplexRect(0.5 * (ExpPos.Real + ExpNeg.Real), 0.5 * (ExpPos.Imag + ExpNeg.Imag));
        }
        /// <summary>
        /// Gets the sine of a complex number
        /// </summary>
        /// <param name="z">5 + 3j</param>
        /// <returns>Sin(z): -9.654125476854839 + 2.841692295606352j</returns>
        /// <remarks>Accurate</remarks>
        public ComplexRect Sin(ComplexRect z)
        {
            ComplexRect ExpPos = Exp(new ComplexRect(-z.Imag, z.Real));
            ComplexRect ExpNeg = Exp(new ComplexRect(z.Imag, -z.Real));
            // sin(z) = (e^(iz) - e^(-iz)) / (2j). Dividing by j swaps the real and imaginary parts
            // and negates the new imaginary part, so the real part comes from the Imag difference
            // and the imaginary part from the Real difference taken the other way round.
            return new ComplexRect(0.5 * (ExpPos.Imag - ExpNeg.Imag), 0.5 * (ExpNeg.Real - ExpPos.Real));
        }
        /// <summary>
        /// Returns the arcsine of a complex number
        /// </summary>
        /// <param name="z">ASin(5 + 3j): 1.023821746511783 + 2.452913742502812j</param>
        /// <returns></returns>
        /// <remarks>Accurate</remarks>
        public ComplexRect ASin(ComplexRect z)
        {
            // This computes -j * Log(j * z + sqrt(1 - z^2)); the results on each branch cut follow
            // from the principal branches of Sqrt and Log.
            return Multiplication(new ComplexRect(0, -1), Log(Addition(Multiplication(new ComplexRect(0, 1), z), Sqrt(Subtraction(new ComplexRect(1,0), Square(z))))));
        }
        /// <summary>
        /// Returns the hyperbolic sine of a complex 
        /// number
        /// </summary>
        /// <param name="z">Sinh(5 + 3j): -62.044601084144671m26.306483250805231j</param>
        /// <returns></returns>
        /// <remarks>Accurate</remarks>
        public ComplexRect Sinh(ComplexRect z)
        {
            ComplexRect ExpPos = Exp(z);
            ComplexRect ExpNeg = Exp(new ComplexRect(-z.Real, -z.Imag));
            // Subtracting the two exponentials loses precision when z is near zero.
            return new ComplexRect(0.5 * (ExpPos.Real - ExpNeg.Real), 0.5 * (ExpPos.Imag - ExpNeg.Imag));
        }
        /// <summary>
        /// Returns the tangent of a complex number
        /// </summary>
        /// <param name="z">Tan(5 + 3j): -0.002708235836224072 + 1.0041647106948153j</param>
        /// <returns></returns>
        /// <remarks>Accurate</remarks>
        public ComplexRect Tan(ComplexRect z)
        {
            // Where Cos(z) is zero, such as z = pi/2, the result becomes infinite or NaN.
            return Division(Sin(z), Cos(z));
        }
        /// <summary>
        /// Returns the arctangent of a complex number
        /// </summary>
        /// <param name="z">ATan(5 + 3j): 1.4236790442393028 + 0.08656905917945845j</param>
        /// <returns></returns>
        /// <remarks>Accurate</remarks>
        public ComplexRect ATan(ComplexRect z)
        {
            ComplexRect Temp1 = Addition(new ComplexRect(0, 1), z);
            ComplexRect Temp2 = Subtraction(new ComplexRect(0, 1), z);
            // The quotient (j + z) / (j - z) is infinite or NaN when z equals j, because Division
            // then divides by zero.
            return Division(Multiplication(new ComplexRect(0, 1), Log(Division(Temp1, Temp2))), new ComplexRect(2, 0)) ;
        }
        /// <summary>
        /// Returns the hyperbolic tangent of a 
        /// complex number
        /// </summary>
        /// <param name="z">Tanh(5 + 3j):1.0000116753162467 - 7.557195341765098E-06j</param>
        /// <returns></returns>
        /// <remarks>Accurate</remarks>
        public ComplexRect Tanh(ComplexRect z)
        {
            return Division(Sinh(z), Cosh(z));
        }
        /// <summary>
        /// Returns the exponential of a complex 
        /// number
        /// </summary>
        /// <param name="z">Exp(5 + 3j): 37.069447913722987m143.25276074044359j</param>
        /// <returns></returns>
        /// <remarks>Accurate</remarks>
        public ComplexRect Exp(ComplexRect z)
        {
            double Expo = System.Math.Exp(z.Real);
            return new ComplexRect(Expo * System.Math.Cos(z.Imag), Expo * System.Math.Sin(z.Imag));

        }
        /// <summary>
        /// Returns the natural logarithm of a complex 
        /// number
        /// </summary>
        /// <param name="z">Log(5 + 3j): 1.72517926984299 + 0.5404195002705842j</param>
        /// <returns></returns>
        /// <remarks>Unchecked</remarks>
        public ComplexRect Log(ComplexRect z)
        {
            // The real part is ln|z| and the imaginary part is Atan2, which lies in (-pi, pi]. For
            // z = 0, Math.Log(0) returns negative infinity.
            return new ComplexRect(Math.Log(Modulus(z)), Argument(z));
        }
        /// <summary>
        /// Returns the common logarithm of a complex 
        /// number
        /// </summary>
        /// <param name="z">Log10(5 + 3j): 0.748763089611865 + 0.23464336267538148j</param>
        /// <returns></returns>
        /// <remarks>Unchecked</remarks>
        public ComplexRect Log10(ComplexRect z)
        {
            ComplexRect TemporyComplex = Log(z);
            // The divisor is ln(10), so both parts of the natural log are scaled by 1/ln(10).
            // Example: 1.72517926984299 / 2.302585092994046 = 0.7487630896...
            return new ComplexRect(TemporyComplex.Real / 2.302585092994046, TemporyComplex.Imag / 2.302585092994046);
        }
        /// <summary>
        /// Returns the "x" value of the "raised" base 
        /// number
        /// </summary>
        /// <param name="baseNumber">2 + 3j</param>
        /// <param name="index">3</param>
        /// <returns>	34.722222222222221m33.333333333333329j</returns>
        /// <remarks>Unchecked</remarks>
        public ComplexRect Pow(ComplexRect baseNumber, ComplexRect index)
        {
            // This uses the principal branch through Log, so a zero base gives Log(0) = -infinity
            // and the result is NaN or zero rather than an exception. A whole-number index can
            // still come back with small rounding error in both parts.
            return Exp(Multiplication(index, Log(baseNumber)));
        }
        /// <summary>
        /// Returns the square root of a complex 
        /// number
        /// </summary>
        /// <param name="z">Sqrt(5 + 3j): 2.3337194386217012 + 0.6432605668396319j</param>
        /// <returns></returns>
        /// <remarks>Accurate</remarks>
        public ComplexRect Sqrt(ComplexRect z)
        {
            // Sq = |z| + |Re(z)| is zero only for z = 0. The sign of the result's imaginary part
            // follows z.Imag (positive on the negative real axis: Sqrt(-4) = 2j).
            double Sq = System.Math.Sqrt((z.Real * z.Real) + (z.Imag * z.Imag)) + System.Math.Abs(z.Real);
            // Root = sqrt(Sq / 2) is the larger part and Imag / (2 * Root) the other; for a negative
            // real part they swap places. Example:
            // Sqrt(5 + 3j) gives Sq = 5.830951894845301 + 5 = 10.830951894845301, so the real part
            // is sqrt(5.4154759474226505) = 2.3271176...
            double Root = System.Math.Sqrt(0.5 * Sq), Other = Sq == 0 ? 0 : 0.5 * z.Imag / Root;
            return z.Real >= 0 ? new ComplexRect(Root, Other) : new ComplexRect(System.Math.Abs(Other), z.Imag < 0 ? -Root : Root);
        }
        /// <summary>
        /// Squares a complex number
        /// </summary>
        /// <param name="z">5 + 3j</param>
        /// <returns>16 + 30j</returns>
        public ComplexRect Square(ComplexRect z)
        {
            return new ComplexRect(((z.Real * z.Real) - (z.Imag * z.Imag)) , 2 * z.Real * z.Imag);
        }
        /// <summary>
        /// Converts a complex number to string
        /// in the form ajb
        /// </summary>
        /// <param name="z"></param>
        /// <returns></returns>
        public string GetString(ComplexRect z)
        {
            // There is no sign separator, so 1 - 2j is written as "1j-2".
            return (z.Real + "j" + z.Imag);
        }
        /// <summary>
        /// Like the normal GetString but replaces '-' with '
        /// m' so it can be used in variables/label names
        /// </summary>
        /// <returns></returns>
        public string GetStringM(ComplexRect z)
        {
            // Every '-' is replaced, including the one in an exponent such as "E-06". String
            // concatenation uses the current culture, so the decimal separator can vary between
            // machines.
            return (z.Real + "j" + z.Imag).Replace("-", "m");
        }
    }
        #endregion
    }
