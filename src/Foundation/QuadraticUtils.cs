/*
 * Evaluates y = ax² + bx + c and solves it for its two roots with the quadratic formula, computing
 * in double and narrowing to float.
 */
using System;
namespace TELVEREN.Foundation {
    public class QuadraticUtils {

        public QuadraticUtils() {
        }

        public static float CalcY(float a, float b, float c, float x) {            
            return (float)(a * Math.Pow(x, 2) + b * x + c);
        }

        /// <summary>
        /// E.g. a=1, b=-3, c=2 gives sqrtPart 1, so x1 = 2 and x2 = 1; a negative discriminant
        /// makes both roots NaN.
        /// </summary>
        public static void Formula(float a, float b, float c, out float x1, out float x2) {
            double sqrtPart = Math.Sqrt(Math.Pow(b, 2) - 4 * a * c);

            x1 = (float)(-b + sqrtPart) / (2 * a);
            x2 = (float)(-b - sqrtPart) / (2 * a);
        }

    }
}
