/*
 * Reads z and w from four command-line numbers and prints the result of each ComplexLibrary
 * operation on them, with the one-argument functions applied to z only. It returns 0, or prints a
 * usage line and returns 1 if there are not exactly four arguments or any of them fails to parse.
 */
using System;
using System.Globalization;
using Acid_Library;

namespace AcidExample
{
    /// <summary>
    /// Prints every ComplexLibrary operation for z and w given as "re im re im"
    /// </summary>
    class Program
    {
        static int Main(string[] args)
        {
            double[] v = new double[4];
            for (int i = 0; i < 4; i++)
            {
                // The length test comes first, so the short-circuit stops args[i] from being read
                // past the end when fewer than four arguments are given. Invariant culture makes
                // "1.5" parse the same under any locale, and NumberStyles.Float also accepts
                // exponents such as 1e3.
                if (args.Length != 4 || !double.TryParse(args[i], NumberStyles.Float, CultureInfo.InvariantCulture, out v[i]))
                {
                    Console.Error.WriteLine("usage: AcidExample <z re> <z im> <w re> <w im>   (e.g. 1 2 3 -4)");
                    return 1;
                }
            }
            ComplexLibrary c = new ComplexLibrary();
            // z takes v[0] and v[1], and w takes v[2] and v[3], in the order the usage line names
            // them.
            ComplexRect z = new ComplexRect(v[0], v[1]), w = new ComplexRect(v[2], v[3]);
            // Polar(z) is computed once so that its Angle and Distance come from the same result.
            ComplexPol p = c.Polar(z);
            Console.WriteLine("z = " + c.GetString(z) + "  w = " + c.GetString(w) + "  GetStringM(z) = " + c.GetStringM(z) + "  GetStringM(w) = " + c.GetStringM(w));
            Console.WriteLine("Conjugate(z) = " + c.GetString(c.Conjugate(z)) + "  Re(z) = " + c.Re(z) + "  Im(z) = " + c.Im(z));
            Console.WriteLine("Norm(z) = " + c.Norm(z) + "  Modulus(z) = " + c.Modulus(z) + "  Argument(z) = " + c.Argument(z) + "  Polar(z) = [" + p.Angle + ", " + p.Distance + "]");
            Console.WriteLine("z + w = " + c.GetString(c.Addition(z, w)) + "  z - w = " + c.GetString(c.Subtraction(z, w)));
            Console.WriteLine("z * w = " + c.GetString(c.Multiplication(z, w)) + "  z / w = " + c.GetString(c.Division(z, w)) + "  Pow(z, w) = " + c.GetString(c.Pow(z, w)));
            string[] names = { "Exp", "Log", "Log10", "Sqrt", "Square", "Sin", "Cos", "Tan", "ASin", "ACos", "ATan", "Sinh", "Cosh", "Tanh" };
            // names and f are matched by index, so an entry added to one must go at the same place
            // in the other; if f grows past names, names[i] throws.
            Func<ComplexRect, ComplexRect>[] f = { c.Exp, c.Log, c.Log10, c.Sqrt, c.Square, c.Sin, c.Cos, c.Tan, c.ASin, c.ACos, c.ATan, c.Sinh, c.Cosh, c.Tanh };
            for (int i = 0; i < f.Length; i++)
                Console.WriteLine(names[i] + "(z) = " + c.GetString(f[i](z)));
            return 0;
        }
    }
}
