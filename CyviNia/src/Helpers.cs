/*
 * Static conversion, string and angle helpers. The text-to-number methods check with IsNumeric and
 * fall back to zero instead of failing. AngleFromDegMinSecTextFields builds decimal degrees from
 * three text fields through GetValidDouble. The three FromRadianAngle methods split a radian angle
 * back into degree, minute and second strings, each rounding to the whole second so that their
 * outputs agree. ToNearestSixteenth formats a length as feet and inches with the remainder rounded
 * to a sixteenth of an inch.
 */
using System;

namespace CyviNia
{
    public static class Helpers
    {
        #region convert functions

        public static double GetValidDouble(string s)
        {
            try
            {
                if (s != string.Empty && IsNumeric(s))
                {
                    return Convert.ToDouble(s);
                }
            }
            catch (Exception)
            {
            }
            return 0.0;
        }
       
        /// <summary>
        /// Returns an int, but whole-number text goes through Convert.ToInt16, so a value outside
        /// -32768..32767, such as "40000", throws inside the try and gives 0. Text containing '.'
        /// (checked before ',') is parsed as a double and truncated toward zero by the cast, so 3.9
        /// gives 3 and -3.9 gives -3.
        /// </summary>
        public static int GetValidInt16(string s)
        {
            try
            {
                if (s != string.Empty && s != null && IsNumeric(s))
                {
                    if (!s.Contains(".") && !s.Contains(",")) 
                        return Convert.ToInt16(s);
                    else if (s.Contains(".")) 
                        return (int)Convert.ToDouble(s);
                    else if (s.Contains(","))
                        return (int)(Convert.ToDouble(s.Replace(",", ".")));
                }
            }
            catch (Exception)
            {
            }
            return 0;
        }

        
        /// <summary>
        /// Takes the same steps as GetValidInt16 but with Convert.ToInt32 and no try. An exception
        /// from the parse, such as overflow past the Int32 range, therefore reaches the caller.
        /// </summary>
        public static int GetValidInt32(string s)
        {
            if (s != string.Empty && s != null && IsNumeric(s))
            {
                if (!s.Contains(".") && !s.Contains(","))
                    return Convert.ToInt32(s);
                else if (s.Contains("."))
                    return (int)Convert.ToDouble(s);
                else if (s.Contains(","))
                    return (int)(Convert.ToDouble(s.Replace(",", ".")));
            }
            return 0;
        }

              
        /// <summary>
        /// Determines whether the string passed in is a valid number or not.  Works for comma or decimal separators and all numeric types.
        /// </summary>
        /// <param name="Expression">the potential numeric value</param>
        /// <returns>true or false</returns>
        public static bool IsNumeric(object Expression)
        {
            // Variable to collect the Return value.
            bool isNum;

            if (Expression == null || Expression is DateTime)
                return false;

            // Boxed Int16, Int32, Int64, Decimal, Single, Double and Boolean count as numeric
            // without parsing, so a bool true gives true. Any other type, such as a byte, is
            // judged by parsing its ToString text.
            if (Expression is Int16 || Expression is Int32 || Expression is Int64 || Expression is Decimal || Expression is Single || Expression is Double || Expression is Boolean)
                return true;
            try
            {
                // Double.Parse uses the current culture and accepts surrounding white space and
                // group separators. Only a thrown exception marks the value non-numeric.
                if (Expression is string)
                    Double.Parse(Expression as string);
                else
                    Double.Parse(Expression.ToString());
                isNum = true;
            }
            catch { isNum = false; }// just dismiss errors but return false
            return isNum;
        }


        #endregion

        #region string functions
        /// <summary>
        /// Returns the last length characters, or the whole string when it is shorter:
        /// "abcdef".Right(2) is "ef" and "ab".Right(5) is "ab". A negative length makes Substring
        /// throw ArgumentOutOfRangeException, here and in Left.
        /// </summary>
        public static string Right(this string str, int length)
        {
            if (str.Length < length)
                return str.Substring(0, str.Length);
            else
                return str.Substring(str.Length - length, length);
        }
        public static string Left(this string str, int length)
        {
            if (str.Length < length)
                return str.Substring(0, str.Length);
            else
                return str.Substring(0, length);
        }
        #endregion

        #region math functions
        /// <summary>
        /// val is in feet, or in inches when isFeet is false, and is turned into feet first. For
        /// 30.5 inches, val becomes 2.5417 feet, so feet is 2, inches is 6 and the remainder 0.5
        /// gives "1/2". The result is 2'-6 1/2 " with ticks and 2-6 1/2 followed by a space without
        /// them. Any exception yields "BAD".
        /// </summary>
        public static string ToNearestSixteenth(double val, bool useTicks, bool isFeet)
        {
            try
            {
                double inchFraction;
                int feet;
                int inches;
                string result = string.Empty;
                string fraction = string.Empty;
                if (!isFeet) val /= 12.0;
                // The parts are taken from the magnitude; the sign is written once below.
                feet = (int)Math.Truncate(Math.Abs(val));
                inches = (int)Math.Truncate(12 * (Math.Abs(val) - feet));
                inchFraction = (12 * (Math.Abs(val) - feet)) - inches;
                #region
                // Each threshold is an odd multiple of 1/32, halfway between two sixteenths, so
                // the remainder goes to the nearest sixteenth; for example 0.09375 (3/32) splits
                // 1/16 from 1/8.
                if (inchFraction < 0.03125)
                    fraction = "";
                else if (inchFraction < 0.09375)
                    fraction = "1/16";
                else if (inchFraction < 0.15625)
                    fraction = "1/8";
                else if (inchFraction < 0.21875)
                    fraction = "3/16";
                else if (inchFraction < 0.28125)
                    fraction = "1/4";
                else if (inchFraction < 0.34375)
                    fraction = "5/16";
                else if (inchFraction < 0.40625)
                    fraction = "3/8";
                else if (inchFraction < 0.46875)
                    fraction = "7/16";
                else if (inchFraction < 0.53125)
                    fraction = "1/2";
                else if (inchFraction < 0.59375)
                    fraction = "9/16";
                else if (inchFraction < 0.65625)
                    fraction = "5/8";
                else if (inchFraction < 0.71875)
                    fraction = "11/16";
                else if (inchFraction < 0.78125)
                    fraction = "3/4";
                else if (inchFraction < 0.84375)
                    fraction = "13/16";
                else if (inchFraction < 0.90625)
                    fraction = "7/8";
                else if (inchFraction < 0.96875)
                    fraction = "15/16";
                else
                {
                    fraction = "";
                    // A remainder of 31/32 or more rounds up to the next whole inch, and 12 inches
                    // carry into the next foot.
                    inches += 1;
                    if (inches == 12)
                    {
                        inches = 0;
                        feet += 1;
                    }
                }
                #endregion
                // A value that rounds to nothing returns 0" with the inch mark even when useTicks
                // is false.
                if (feet == 0 && inches == 0 && string.IsNullOrEmpty(fraction)) return "0\"";
                // The one minus sign of a negative value.
                if (val < 0.0)
                    result = result + "-";
                // Feet, and the '-' after them, appear only when feet is non-zero. Inches always
                // print, as 0 when zero, so 5 feet with ticks gives 5'-0 and no inch mark, because
                // that mark is added only with a fraction.
                if (feet != 0)
                {
                    result = result + feet.ToString("D");
                    if (useTicks) result += "'";
                }
                if (feet != 0)
                    result = result + "-";
                if (inches == 0)
                    result = result + "0";
                else
                    result = result + inches.ToString("D");
                if (!string.IsNullOrEmpty(fraction))
                {
                    if (feet != 0 || inches != 0)
                        result = result + " ";
                    result = result + fraction + " "; //done this way so a null is not returned if we build a string from emtpy strings
                }
                if (useTicks && !string.IsNullOrEmpty(fraction))
                    result = result + "\"";
                return result;
            }
            catch (Exception)
            {
                return "BAD";
            }

        }

        /// <summary>
        /// C#'s % keeps the dividend's sign, so -3 % 2 is -1 and negative odd values still give
        /// false.
        /// </summary>
        public static bool IsEven(int value)
        {
            return value % 2 == 0;
        }

        /// <summary>
        /// Returns true when Math.Tan gives infinity, or a magnitude within 10000 of one of the
        /// listed values. Negative results are compared by their absolute value, and every other
        /// angle gives false.
        /// </summary>
        public static bool TanAngleIsInfinity(double rad)
        {

            try
            {
                double tanbank = Math.Tan(rad);
                if (Math.Abs(Math.Abs(tanbank) - 16331778728383840) < 10000) return true;
                if (Math.Abs(Math.Abs(tanbank) - 5443926242796200) < 10000) return true;
                if (Math.Abs(Math.Abs(tanbank) - 3266355745676770) < 10000) return true;
                if (Math.Abs(Math.Abs(tanbank) - 2333111246911980) < 10000) return true;
                if (Math.Abs(Math.Abs(tanbank) - 1814642080931540) < 10000) return true;
                if (Math.Abs(Math.Abs(tanbank) - 408181536177674) < 10000) return true;
                if (Double.IsInfinity(tanbank)) return true;
            }
            catch (Exception)
            {
            }
            return false;
        }

        /// <summary>
        /// Returns decimal degrees, with blank or non-numeric fields counted as 0 through
        /// GetValidDouble. For example "12", "30", "36" gives 12 + 0.5 + 0.01 = 12.51.
        /// </summary>
        public static double AngleFromDegMinSecTextFields(string sD, string sM, string sS)
        {
            try
            {
                double degrees = GetValidDouble(sD);
                double minutes = GetValidDouble(sM) / 60;
                double seconds = GetValidDouble(sS) / 3600;
                return degrees + minutes + seconds;
            }
            catch (Exception)
            {
            }
            return 0;
        }

        public static string DegreesFromRadianAngle(double angle)
        {
            // Floor rounds negative angles down, so -0.5 degrees shows as "-1". The angle is first
            // rounded to the whole second, so 60 rounded seconds carry into the degrees.
            return Math.Floor(Math.Round(angle * 180 / Math.PI * 3600) / 3600).ToString();
        }

        /// <summary>
        /// For an angle of 12.51 degrees, the fraction 0.51 * 60 gives 30.6 minutes. Rounding to
        /// the second gives 1836, which is 30.6 minutes again and floors to 30. Floor counts a
        /// negative angle up from the lower whole degree, so -0.5 degrees gives 30.
        /// </summary>
        public static string MinutesFromRadianAngle(double angle)
        {
            try
            {
                double inDegree = angle * 180 / Math.PI;
                double minutes = (inDegree - Math.Floor(inDegree)) * 60;
                // Rounded to the whole second first, so 60 rounded seconds carry into the minutes.
                double wholeMinutes = Math.Floor(Math.Round(minutes * 60) / 60) % 60;
               return wholeMinutes.ToString();
            }
            catch (Exception)
            {
            }
            return "0";
        }

        /// <summary>
        /// For 12.51 degrees, the 30.6 minutes leave 0.6 * 60 = 36 seconds. Math.Round rounds
        /// halves to even by default, so 36.5 seconds shows as 36 and 37.5 as 38.
        /// </summary>
        public static string SecondsFromRadianAngle(double angle)
        {
            try
            {
                double inDegree = angle * 180 / Math.PI;
                double minutes = (inDegree - Math.Floor(inDegree)) * 60;
                double seconds = (minutes - Math.Floor(minutes)) * 60;
                // Rounding up to 60 seconds gives 0, and the minutes carry the minute.
                double roundedSeconds = Math.Round(seconds) % 60;
                return roundedSeconds.ToString();
            }
            catch (Exception)
            {
            }
            return "0";
        }


        /// <summary>
        /// Truncates at decimalPlaces: 2.379 with 2 places gives 237.9, floored to 237, so 2.37. A
        /// negative number or negative decimalPlaces throws inside the try and returns 0.0, as does
        /// a value too large for decimal.
        /// </summary>
        public static double RoundDownPositiveNumbers(double number, int decimalPlaces)
        {
            try
            {
                if (number < 0.0) throw new ArgumentException("number must be >= 0.0");
                if (decimalPlaces < 0) throw new ArgumentException("decimalPlaces must be >= 0");
                // Decimal keeps 2.3 * 100 at 230, where binary floating point gives just below.
                return (double)((Math.Floor((decimal)number * (decimal)Math.Pow(10, decimalPlaces)))
                        / (decimal)Math.Pow(10, decimalPlaces));
            }
            catch (Exception)
            {
                return 0.0;
            }
        }
        #endregion
    }
}
