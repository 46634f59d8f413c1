using System;

namespace com.alremex.meat.legacy {
    /// <summary>
	/// The FP class is designed to facilitate easier access of fixed point numbers. These operations can only return fixed point numbers once set to such, and can only be used when generated from another fixed point number.
	/// </summary>
	/// <category>Class Movie and Sprite</category>
	public class FP {
		/// <summary>
		/// The number of fractional bits of a fixed point number.
		/// </summary>
		internal static int PRECISION = 12;
		/// <summary>
		/// Represents: 2^PRECISION, i.e. (1 << PRECISION).
		/// </summary>
		internal static int TWOTOPRECISION = int_pow(2, PRECISION);
		/// <summary>
		/// Represents: (1<<PRECISION)/2 - 1. Used to normalize math functions using mod, div and addition.
		/// </summary>
		internal static int NORMAL = TWOTOPRECISION / 2 - 1;
		/// <summary>
		/// Represents: (1 << PRECISION) / 1000
		/// </summary>
		internal static int DECIMAL_PLACES = ((1 << PRECISION) / 1000);
		/// <summary>
		/// 10^4
		/// </summary>
		internal static int MULTIPLIER = 10000;
		/// <summary>
		/// TWOPI, HALFPI and THREEHALFPI bound the range that cos folds each angle into.
		/// </summary>
		internal static int TWOPI = mul(PI, 2 << PRECISION);
		internal static int HALFPI = div(PI, 2 << PRECISION);
		internal static int THREEHALFPI = TWOPI - HALFPI;

		#region Constants
		/// <summary>
		/// The number 1 declared as a fixed point number.
		/// </summary>
		public static readonly int ONE = FP.toFP(1);
		/// <summary>
		/// The number 2 declared as a fixed point number.
		/// </summary>
		public static readonly int TWO = FP.toFP(2);
		/// <summary>
		/// The result of 1 divided by 2
		/// </summary>
		public static readonly int HALF = ONE / 2;
		/// <summary>
		/// Represents the maximum value for a fixed point number.
		/// </summary>
		public static readonly int MAX_VALUE = 2147483647 - NORMAL;
		/// <summary>
		/// Represents the minimum value for a fixed point number.
		/// </summary>
		public static readonly int MIN_VALUE = -2147483648 + NORMAL;
		/// <summary>
		/// Represents PI as a Fixed point number.
		/// </summary>
		public const int PI = 12867;
		#endregion

		#region Conversions

		/// <summary>
		/// Converts an unsigned integer into a signed fixed point number.
		/// </summary>
		/// <param name="num">Integer value.</param>
		/// <returns>Fixed point value of the integer parameter passed.</returns>
		public static int toFP(int num) {
			// Shifting left by 12 multiplies by 4096, so 3 becomes 12288. Values beyond about
			// 524287 overflow.
			return num << PRECISION;
		}

		/// <summary>
		/// Converts a float value from its string representation into a signed fixed point number.
		/// </summary>
		/// <param name="num">Float value represented as a string, e.g. "-12.50".</param>
		/// <returns>Fixed point value of the float parameter passed.</returns>
		public static int toFP(string num) {
			bool negative = false;
			long result;
			long fraction = 0;
			long integer = 0;
			if (num.IndexOf('-') == 0) {
				negative = true;
				num = num.Substring(1);
			}
			int index = num.IndexOf('.');
			if (index >= 0) {
				string decimal_string = num.Substring(index + 1);
				// DECIMAL_PLACES is 4096 / 1000 = 4, so the fraction is padded or cut to four
				// digits before it is scaled by MULTIPLIER, 10000.
				while (decimal_string.Length < DECIMAL_PLACES) {
					decimal_string += "0";
				}
				if (decimal_string.Length > DECIMAL_PLACES) {
					decimal_string = decimal_string.Substring(0, DECIMAL_PLACES);
				}
				// Adding one to the four digit fraction biases it slightly upward before the
				// scaling below.
				fraction = System.Convert.ToInt64(decimal_string) + 1;
			} else {
				index = num.Length;
			}
			integer = System.Convert.ToInt64(num.Substring(0, index));
			result = ((integer << PRECISION) + ((fraction << PRECISION) / MULTIPLIER));
			// The sign is taken off first and added back after scaling, so negative values are the
			// mirror of positive ones.
			return negative ? -((int)result) : ((int)result);
		}

		/// <summary>
		/// Converts a signed fixed point number into its' string representation.
		/// </summary>
		/// <param name="num">Fixed point number.</param>
		/// <returns>String representation of the fixed point number.</returns>
		public static string toString(int num) {
			string result = string.Empty;
			if (num < 0) {
				result = "-";
				num = -num;
			}
			string integer = string.Empty + (num >> PRECISION);
			// The 12 fractional bits are turned into four decimal digits. Example: 2048 gives
			// 10000 * 2048 >> 12 = 5000, so "0.5000".
			string fraction = string.Empty + ((MULTIPLIER * (num & ((1 << PRECISION) - 1))) >> PRECISION);
			while (fraction.Length < DECIMAL_PLACES) {
				fraction = "0" + fraction;
			}
			return result + integer + "." + fraction;
		}

		/// <summary>
		/// Converts to an Integer, drops any fractional values, rounding toward zero. E.g int(-0.9) = 0.
		/// </summary>
		public static int toInt(int num) {
			bool negative = false;
			if (num < 0) {
				negative = true;
				num = -num;
			}
			// Shifting the positive size truncates toward zero, so -1.5 becomes -1, not -2.
			num >>= PRECISION;
			return negative ? -num : num;
		}

		/// <summary>
		/// Converts to an Integer, rounds up if greater than half.
		/// </summary>
		public static int toIntRounded(int num) {
			bool negative = false;
			if (num < 0) {
				negative = true;
				num = -num;
			}
			int fraction = num & ((1 << PRECISION) - 1);
			// Only a fraction greater than one half rounds up, so exactly 0.5 rounds toward zero.
			// Example: 6144 (1.5) gives 1.
			if (fraction > HALF) {
				num = (num >> PRECISION) + 1;
			} else {
				num >>= PRECISION;
			}
			return negative ? -num : num;
		}

		/// <summary>
		/// Converts a fixed point number to integer value that can be used for Motion-based work, E.g In MIDP1 this is (int)Math.floor(x), for negative numbers they are floored to one less than of their current value.
		/// </summary>
		public static int toIntMotion(int num) {
			if (num > 0) {
				return num >> PRECISION;
			} else {
				num = -num;
				int fraction = num & ((1 << PRECISION) - 1);
				if (fraction > 0) {
					return -((num >> PRECISION) + 1);
				} else {
					return -(num >> PRECISION);
				}
			}
		}

		/// <summary>
		/// Rounds a value down to the nearest whole number.
		/// </summary>
		/// <param name="num">Fixed point number.</param>
		/// <returns>Fixed point number rounded down (no fractional part).</returns>
		public static int round(int num) {
			bool negative = false;
			if (num < 0) {
				negative = true;
				num = -num;
			}
			num = (num >> PRECISION) << PRECISION;
			return negative ? -num : num;
		}

		#endregion

		#region Operators

		/// <summary>
		/// Adds 2 Fixed Point numbers together.
		/// </summary>
		/// <param name="a">Fixed point number.</param>
		/// <param name="b">Fixed point number.</param>
		/// <returns>Fixed point result of  a + b.</returns>
		public static int add(int a, int b) {
			return a + b;
		}

		/// <summary>
		/// Subtracts 2 Fixed Point numbers.
		/// </summary>
		/// <param name="a">Fixed point number.</param>
		/// <param name="b">Fixed point number.</param>
		/// <returns>Fixed point result of  a - b.</returns>
		public static int sub(int a, int b) {
			return a - b;
		}

		/// <summary>
		/// Multiplies 2 Fixed Point numbers.
		/// </summary>
		/// <param name="a">Fixed point number.</param>
		/// <param name="b">Fixed point number.</param>
		/// <returns>Fixed point result of  a * b.</returns>
		public static int mul(int a, int b) {
			// The product is made in 64 bits, then NORMAL (2047, just under one half) is added
			// before the shift so the result rounds rather than truncates.
			long ret = ((long)a * (long)b) + NORMAL;
			return (int)(ret >> PRECISION);
		}

		/// <summary>
		/// Divides 2 Fixed Point numbers.
		/// </summary>
		/// <param name="a">Fixed point number.</param>
		/// <param name="b">Fixed point number.</param>
		/// <returns>Fixed point result of  a / b.</returns>
		public static int div(int a, int b) {
			// The numerator is shifted by 24 bits and the result back by 12, which keeps 12 extra
			// bits of rounding. A zero divisor throws DivideByZeroException.
			long ret = ((long)a) << PRECISION * 2;
			return (int)((ret / b + NORMAL) >> PRECISION);
		}

		/// <summary>
		/// Generates a fixed-point result of √n, using Newton's method.
		/// </summary>
		/// <param name="n">Fixed point number.</param>
		/// <returns>Fixed point approximation of the square root of n.</returns>
		public static int sqrt(int n) {
			if (n == 0) {
				return 0;
			}
			// The first guess is about half of n, then eight Newton steps follow. Negative input
			// is not handled.
			int k = (n + NORMAL) >> 1;
			for (int i = 0; i < 8; i++) {
				k = (k + div(n, k)) >> 1;
			}

			return k;
		}

		#endregion

		#region Trigonometric Functions

		/// <summary>
		/// Cosine lookup table for whole degrees from 0 to 90, in fixed point.
		/// </summary>
		private static int[] cos_tab;

		/// <summary>
		/// Initializes the Tables for generating Sin and Cos functions.
		/// </summary>
		public static void initTrig() {
			if (cos_tab != null) {
				return;
			}
			// cos of whole degrees 0 to 90 with 12 fractional bits, so entry 0 is 4096, which is
			// ONE.
			int[] temp_tab = new int[]{	
				 4096,4095,4093,4090,4086,4080,4073,4065,4056,4045,4034,4021,4006,3991,3974,3956,3937,3917,3895,3873,
		         3849,3824,3797,3770,3742,3712,3681,3649,3616,3582,3547,3511,3473,3435,3395,3355,3314,3271,3228,3183,
		         3137,3091,3044,2995,2946,2896,2845,2793,2741,2687,2632,2578,2521,2465,2407,2349,2290,2231,2170,2109,
		         2048,1986,1923,1859,1795,1731,1666,1600,1534,1468,1401,1333,1266,1197,1129,1060,991,921,851,
		 		 781,711,641,570,499,428,357,285,214,142,71,0
			};
			cos_tab = temp_tab;
		}

		/// <summary>
		/// Calculates a fixed point approximation of COS
		/// </summary>
		/// <param name="angle">Wrap around Fixed Point value, e.g 6Pi wraps to 0, 7Pi wraps to Pi.</param>
		/// <returns>Returns the result of cos(angle)</returns>
		public static int cos(int angle) {
			bool neg = false;
			// The angle is folded into the range from HALFPI to THREEHALFPI, then shifted by PI if
			// needed, so the table only has to cover 0 to 90 degrees.
			while (angle < HALFPI) {
				angle += TWOPI;
			}
			while (angle > THREEHALFPI) {
				angle -= TWOPI;
			}
			if (angle > HALFPI) {
				angle -= PI;
				neg = true;
			}
			if (angle < 0) {
				angle = -angle;
			}
			// The radians are turned into degrees and rounded to the nearest whole degree, so the
			// result only changes every degree.
			int a = mul(180 << PRECISION, div(angle, PI));
			int d = a >> PRECISION;
			int e = a - (d << PRECISION);
			if (mul(e, 2 << PRECISION) >= (1 << PRECISION)) {
				d++;
			}
			// Rounding near the edge can give 91, which would index past the table.
			if (d > 90) {
				d = 90;
			}
			return neg ? -_getcos(d) : _getcos(d);
		}

		/// <summary>
		/// Looks up the cosine of a whole degree, adjusted to the current precision.
		/// </summary>
		/// <param name="degree">Int value within 0 to 90.</param>
		/// <returns>Int value of cosine calculation in fixed point.</returns>
		private static int _getcos(int degree) {
			// The table holds values with 12 fractional bits
			int shiftbit = 12 - PRECISION;
			return (shiftbit > 0) ? (cos_tab[degree] >> shiftbit) : (cos_tab[degree] << -shiftbit);
		}

		/// <summary>
		/// Calculates a fixed point approximation of SIN.
		/// </summary>
		/// <param name="angle">Wrap around Fixed Point value, e.g 6Pi wraps to 0, 7Pi wraps to Pi.</param>
		/// <returns>Returns the result of sin(angle)</returns>
		public static int sin(int angle) {
			return cos(angle - HALFPI);
		}

		/// <summary>
		/// Calculates a fixed point approximation of TAN.
		/// </summary>
		/// <param name="angle">Wrap around Fixed Point value, e.g 6Pi wraps to 0, 7Pi wraps to Pi.</param>
		/// <returns>Returns the result of tan(angle)</returns>
		public static int tan(int angle) {
			int denom = cos(angle);
			// Returns 0 where cos is 0 rather than dividing by zero.
			return denom == 0 ? 0 : div(sin(angle), cos(angle));
		}

		/// <summary>
		/// Calculates a fixed point approximation of ACOS.
		/// </summary>
		/// <param name="angle">Fixed Point value.</param>
		/// <returns>Returns the result of acos(angle)</returns>
		public static int acos(int angle) {
			return HALFPI - asin(angle);
		}

		/// <summary>
		/// Calculates a fixed point approximation of ASIN.
		/// </summary>
		/// <param name="angle">Fixed Point value.</param>
		/// <returns>Returns the result of asin(angle)</returns>
		public static int asin(int angle) {
			return atan2(angle, sqrt(ONE - mul(angle, angle)));
		}

		/// <summary>
		/// Calculates a fixed point approximation of ATAN.
		/// </summary>
		/// <param name="angle">Fixed Point value.</param>
		/// <returns>Returns the result of atan(angle)</returns>
		public static int atan(int angle) {
			return (int)Math.Round(Math.Atan(angle / (double)ONE) * ONE);
		}

		/// <summary>
		/// Calculates a fixed point approximation of ATAN2.
		/// </summary>
		/// <param name="a">Fixed Point value</param>
		/// <param name="b">Fixed Point value</param>
		/// <returns>Returns the result of atan2(a,b)</returns>
		public static int atan2(int a, int b) {
			int result = 0;

			if (b > 0) {
				result = atan(div(a, b));
			} else if (b < 0) {
				result = (a >= 0 ? 1 : -1) * sub(PI, atan(abs(div(a, b))));
			} else {
				result = div(a >= 0 ? PI : -PI, TWO);
			}
			return result;
		}

		/// <summary>
		/// Returns the absolute value of the fixed point number.
		/// </summary>
		/// <param name="a">Fixed point number signed/unsigned.</param>
		/// <returns>Fixed point positive number.</returns>
		public static int abs(int a) {
			return a < 0 ? -a : a;
		}

		/// <summary>
		/// Calculates a cosine using a modified Taylor series approximation.
		/// </summary>
		/// <param name="angle">Wrap around Fixed Point value, e.g 6Pi wraps to 0, 7Pi wraps to Pi.</param>
		/// <returns>Returns the result of a modified Cosine approximation</returns>
		public static int ocos(int angle) {
			int ret;
			bool isNeg = false;
			while (angle < HALFPI) {
				angle += TWOPI;
			}
			while (angle > THREEHALFPI) {
				angle -= TWOPI;
			}
			if (angle > HALFPI) {
				angle -= PI;
				isNeg = true;
			}
			if (angle < 0) {
				angle = -angle;
			}
			ret = mul(angle, angle);
			ret = TWOTOPRECISION - mul(ret, TWOTOPRECISION / 2 - mul(ret, (TWOTOPRECISION / 24)));
			// Small increment correction over a narrow band of angles.
			if (angle > TWOTOPRECISION - 1 && angle <= 000328) {
				ret++;
			}

			return isNeg ? -ret : ret;
		}

		#endregion

		#region Extra Math

		/// <summary>
		/// Calculates a fixed point approximation of the degrees from Radians.
		/// </summary>
		/// <param name="angrad">Angle degrees in Radians.</param>
		/// <returns>Returns the result of angle degrees (Degrees).</returns>
		public static int toDegrees(int angrad) {
			return div(mul(angrad, 180 << PRECISION), PI);
		}

		/// <summary>
		/// Calculates a fixed point approximation of the Radians from degrees.
		/// </summary>
		/// <param name="angdeg">Angle degrees in Degrees.</param>
		/// <returns>Returns the result of angle in Radians.</returns>
		public static int toRadians(int angdeg) {
			return div(mul(angdeg, PI), 180 << PRECISION);
		}

		/// <summary>
		/// Calculates a fixed point approximation of the Power value.
		/// </summary>
		/// <param name="a">Fixed point number base value.</param>
		/// <param name="b">Number of multiplications.</param>
		/// <returns>Returns the power in fixed point.</returns>
		public static int pow(int a, int b) {
			int result = a;
			if (b == 0) {
				return ONE;
			}
			while (--b > 0) {
				result = mul(result, a);
			}
			return result;
		}

		/// <summary>
		/// Calculates an approximation of the Power value, ie a^b. Uses integer values.
		/// </summary>
		/// <param name="a">Integer number base value.</param>
		/// <param name="b">Integer number power value.</param>
		/// <returns>Returns a^b</returns>
		public static int int_pow(int a, int b) {
			int result = a;
			if (b == 0) {
				return 1;
			}
			// The result starts at a, so the loop makes b - 1 more multiplications. Example:
			// int_pow(2, 12) = 4096.
			while ((--b) > 0) {
				result *= a;
			}
			return result;
		}

		#endregion

		#region Vector Work
		/// <summary>
		/// Returns the Normalized Direction Vector (i.e Vector resized to a magnitude of 1 (FP.ONE)) between two given points.
		/// </summary>
		/// <param name="fp_from">The first 2D Vector coordinates of an object.</param>
		/// <param name="fp_to">The second 2D Vector coordinates of an object.</param>
		/// <returns>Returns a 2D Vector representing a normalized direction vector (Magnitude of 1) between 2 points.</returns>
		public static int[] getVector(int[] fp_from, int[] fp_to) {
			int[] fp_vector = subVectors(fp_to, fp_from);
			int fp_result = distance(fp_vector);
			if (fp_result == 0) {
				// For identical points a zero vector is returned instead of dividing by a zero
				// length.
				return new int[2];
			}
			int[] fp_normalized = {
				div(fp_vector[0],fp_result),
				div(fp_vector[1],fp_result)
			};
			return fp_normalized;
		}

		/// <summary>
		/// Returns the Distance of a Vector.
		/// </summary>
		/// <param name="fp_vector">A 2D Vector value.</param>
		/// <returns>Returns the magnitude of a 2D Vector, which is the square root of the sum of its Xth coordinate squared and its Yth coordinate squared.</returns>
		public static int distance(int[] fp_vector) {
			int a = FP.mul(fp_vector[0], fp_vector[0]) + FP.mul(fp_vector[1], fp_vector[1]);
			return abs(sqrt(a));
		}

		/// <summary>
		/// This methods multiplies 2 vectors element by element.
		/// </summary>
		/// <param name="fp_x">An ordered set of values that is either a point or direction.</param>
		/// <param name="fp_y">An ordered set of values that is either a point or direction.</param>
		/// <returns>Returns the element-wise product of the 2 vectors.</returns>
		public static int[] multiplyVectors(int[] fp_x, int[] fp_y) {
			int[] fp_result = new int[(fp_x.Length)];
			for (int i = 0; i < fp_x.Length; ++i) {
				fp_result[i] = FP.mul(fp_x[i], fp_y[i]);
			}
			return fp_result;
		}

		/// <summary>
		/// This methods performs 2 vector additions.
		/// </summary>
		/// <param name="fp_x">An ordered set of values that is either a point or direction.</param>
		/// <param name="fp_y">An ordered set of values that is either a point or direction.</param>
		/// <returns>Returns the addition of 2 vectors (alternative to an Add() method).</returns>
		public static int[] addVectors(int[] fp_x, int[] fp_y) {
			int[] fp_result = new int[(fp_x.Length)];
			for (int i = 0; i < fp_x.Length; ++i) {
				fp_result[i] = fp_x[i] + fp_y[i];
			}
			return fp_result;
		}

		/// <summary>
		/// This methods performs 2 vector subtractions.
		/// </summary>
		/// <param name="fp_x">An ordered set of values that is either a point or direction.</param>
		/// <param name="fp_y">An ordered set of values that is either a point or direction.</param>
		/// <returns>Returns the subtraction of 2 vectors (alternative to a Sub() method).</returns>
		public static int[] subVectors(int[] fp_x, int[] fp_y) {
			int[] fp_result = new int[(fp_x.Length)];
			for (int i = 0; i < fp_x.Length; ++i) {
				fp_result[i] = fp_x[i] - fp_y[i];
			}
			return fp_result;
		}

		/// <summary>
		/// This methods normalizes a Vector (ie, resizes it to have a magnitude of 1 (FP.ONE)).
		/// </summary>
		/// <param name="fp_v">An ordered set of values that is either a point or direction.</param>
		/// <returns>Returns a directional Vector representing the directional equivalent of a Vector of a different length.</returns>
		public static int[] V_getNormalised(int[] fp_v) {
			int fp_divisor = V_getDistance(fp_v);
			if (fp_divisor == 0) {
				return new int[2];
			}
			int[] fp_result = { div(fp_v[0], fp_divisor), div(fp_v[1], fp_divisor) };
			return fp_result;
		}

		/// <summary>
		/// This methods returns the length of a vector.
		/// </summary>
		/// <param name="fp_vector">An ordered set of values that is either a point or direction.</param>
		/// <returns>Returns the length of a Vector.</returns>
		public static int V_getDistance(int[] fp_vector) {
			// For vectors along an axis the length is the absolute value of the other part, so
			// sqrt is not needed and stays exact.
			if (fp_vector[0] == 0) {
				return abs(fp_vector[1]);
			} else if (fp_vector[1] == 0) {
				return abs(fp_vector[0]);
			}

			int a = FP.mul(fp_vector[0], fp_vector[0]) + FP.mul(fp_vector[1], fp_vector[1]);
			return abs(sqrt(a));
		}

		/// <summary>
		/// This methods takes the dot product of 2 vectors.
		/// </summary>
		/// <param name="fp_v1">An ordered set of values that is either a point or direction.</param>
		/// <param name="fp_v2">An ordered set of values that is either a point or direction.</param>
		/// <returns>Returns the dot product of the 2 vectors.</returns>
		public static int V_dotProduct(int[] fp_v1, int[] fp_v2) {
			return FP.mul(fp_v1[0], fp_v2[0]) + FP.mul(fp_v1[1], fp_v2[1]);
		}

		/// <summary>
		/// This methods scales a vector by a fixed point number.
		/// </summary>
		/// <param name="fp_v">An ordered set of values that is either a point or direction.</param>
		/// <param name="fp_n">Fixed point scale factor.</param>
		/// <returns>Returns the vector with each element multiplied by fp_n.</returns>
		public static int[] V_crossProduct(int[] fp_v, int fp_n) {
			int[] fp_result = new int[2];
			fp_result[0] = FP.mul(fp_v[0], fp_n);
			fp_result[1] = FP.mul(fp_v[1], fp_n);
			return fp_result;
		}

		/// <summary>
		/// This methods performs 2 vector additions.
		/// </summary>
		/// <param name="fp_x">An ordered set of values that is either a point or direction.</param>
		/// <param name="fp_y">An ordered set of values that is either a point or direction.</param>
		/// <returns>Returns the addition of 2 vectors (alternative to an Add() method).</returns>
		public static int[] V_add(int[] fp_x, int[] fp_y) {
			int[] fp_result = new int[(fp_x.Length)];
			for (int i = 0; i < fp_x.Length; ++i) {
				fp_result[i] = fp_x[i] + fp_y[i];
			}
			return fp_result;
		}

		/// <summary>
		/// This methods performs 2 vector subtractions.
		/// </summary>
		/// <param name="fp_x">An ordered set of values that is either a point or direction.</param>
		/// <param name="fp_y">An ordered set of values that is either a point or direction.</param>
		/// <returns>Returns the subtraction of 2 vectors (alternative to a Sub() method).</returns>
		public static int[] V_subtract(int[] fp_x, int[] fp_y) {
			int[] fp_result = new int[(fp_x.Length)];
			for (int i = 0; i < fp_x.Length; ++i) {
				fp_result[i] = fp_x[i] - fp_y[i];
			}
			return fp_result;
		}

		/// <summary>
		/// This methods calculates the normal of a vector.
		/// </summary>
		/// <param name="fp_v">An ordered set of values that is either a point or direction.</param>
		/// <returns>Returns the normal of the vector as {y,-x}.</returns>
		public static int[] V_normal(int[] fp_v) {
			int[] fp_result = new int[2];
			fp_result[0] = fp_v[1];
			fp_result[1] = -fp_v[0];
			return fp_result;
		}

		/// <summary>
		/// This methods returns a string representation of a vector.
		/// </summary>
		/// <param name="fp_v">An ordered set of values that is either a point or direction.</param>
		/// <returns>Returns the vector as a string in the form [x, y].</returns>
		public static string V_toString(int[] fp_v) {
			return "[" + FP.toString(fp_v[0]) + ", " + FP.toString(fp_v[1]) +"]";
		}

		#endregion
	}
}
