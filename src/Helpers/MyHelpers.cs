/*
 * Extension methods that read typed values from an IDataReader column by name without letting read
 * errors escape, plus date and number formatting helpers. Each reader method turns the column into
 * text first, so a database null becomes an empty string and then yields a fallback result: empty
 * text, the given default (zero or false when none is given), 9:00 for a time, null or the minimum
 * date. Exceptions from the column lookup or the conversion are swallowed, so callers always get a
 * value and cannot tell a missing column from an empty one.
 */
using System;
using System.Data;

namespace Model.Helpers
{
    public static class MyHelpers
    {
        public static string parseToString(this IDataReader reader, string key)
        {
            string result = "";

            try
            {
                result = reader[key].ToString();
            }
            catch (Exception) { }

            return result;
        }

        public static int parseToInt(this IDataReader reader, string key, int valorDefault = 0)
        {
            int result = valorDefault;

            try
            {
                string auxiliar = reader[key].ToString();
                if (int.TryParse(auxiliar, out int valor)) result = valor;
            }
            catch (Exception) { }

            return result;
        }

        public static float parseToFloat(this IDataReader reader, string key, float valorDefault = 0)
        {
            float result = valorDefault;

            try
            {
                string auxiliar = reader[key].ToString();
                if (float.TryParse(auxiliar, out float valor)) result = valor;
            }
            catch (Exception) { }

            return result;
        }

        public static float? parseToFloatOrNull(this IDataReader reader, string key, float valorDefault = 0) 
        {
            float? result = null;

            try
            {
                string auxiliar = reader[key].ToString();
                float valor = 0;

                // Unlike parseToFloat, text that does not parse, such as the empty string from a
                // database null, gives null instead of a number.
                if (float.TryParse(auxiliar, out valor))
                    result = valor;
            }
            catch (Exception) { }

            return result;
        }

        public static string parseToFloatRound(this float value, int numberDecimals = 2)
        {
            string res = "0";
            if ((float.IsInfinity(value) == false) && (float.IsNaN(value) == false))
            {
                // Rounds to numberDecimals places before formatting, so 3.14159 gives "3.14"; NaN
                // and infinities give "0".
                res = ((float)Math.Round(value, numberDecimals)).ToString();
            }
            return res;
        }

        public static bool parseToBool(this IDataReader reader, string key, bool valorDefault = false)
        {
            bool result = valorDefault;

            try
            {
                string auxiliar = reader[key].ToString();
                int aux = 0;
                // The column is read as an integer, so "1" or "5" give true, "0" gives false, and
                // text such as "True" fails to parse and keeps the default.
                if (int.TryParse(auxiliar, out aux))
                    result = (aux == 0) ? false : true;
            }
            catch (Exception) { }

            return result;
        }

        public static DateTime parseToDate(this IDataReader reader, string key)
        {
            DateTime result = DateTime.MinValue;

            try
            {
                string auxiliar = reader[key].ToString();
                // A stored "0" skips parsing and keeps DateTime.MinValue, which is also what
                // unparseable text yields.
                if (auxiliar.Equals("0") == false)
                {

                    DateTime.TryParse(auxiliar, out result);
                }
            }
            catch (Exception) { }

            return result;
        }

        public static TimeSpan parseToTimeSpan(this IDataReader reader, string key)
        {
            TimeSpan result = new TimeSpan(9, 0, 0);

            try
            {
                string auxiliar = reader[key].ToString();
                // A stored "0", like text that does not parse, keeps the 9:00 default.
                if (auxiliar.Equals("0") == false)
                {

                    if (TimeSpan.TryParse(auxiliar, out TimeSpan valor)) result = valor;
                }
            }
            catch (Exception) { }

            return result;
        }

        public static DateTime starDay(this DateTime originalDate)
        {
            // Drops the time of day and keeps the date at midnight.
            DateTime resultDate = new DateTime(originalDate.Year, originalDate.Month, originalDate.Day, 0, 0, 0);
            return resultDate;
        }

        public static DateTime startMonth(this DateTime originalDate)
        {
            DateTime resultDate = new DateTime(originalDate.Year, originalDate.Month, 1, 0, 0, 0);
            return resultDate;
        }

        public static DateTime endMonth(this DateTime originalDate)
        {
            // Uses the real length of the month, so February of a leap year ends on day 29 at
            // 23:59:59.
            int daysPerMonth = DateTime.DaysInMonth(originalDate.Year, originalDate.Month);
            DateTime resultDate = new DateTime(originalDate.Year, originalDate.Month, daysPerMonth, 23, 59, 59);
            return resultDate;
        }

        public static string getCustomDate(this DateTime date)
        {
            // Day 7 of month 3 gives "7 de MARZO".
            string result = String.Format("{0} de {1}", date.Day, getNombreMes(date.Month));
            return result;
        }


        public static string ToDecimalFormat(this string value) 
        {
            string result = "";
            decimal cantidad = 0;
            // Text that does not parse becomes 0, so the output is never empty.
            decimal.TryParse(value, out cantidad);
            
            // Puts group separators in the integer part and one to three decimals after the point:
            // 1234.5 gives "$1,234.5" and 0 gives "$0.0", with separators following the current
            // culture.
            result = cantidad.ToString("$###,###,###,###0.0##");
                        
            return result;
        }

        /// <summary>
        /// Retorna el mes en español
        /// </summary>
        /// <param name="month"></param>
        /// <returns></returns>
        private static string getNombreMes(int month)
        {
            string result = "";
            switch (month)
            {
                case 1: result = "ENERO"; break;
                case 2: result = "FEBRERO"; break;
                case 3: result = "MARZO"; break;
                case 4: result = "ABRIL"; break;
                case 5: result = "MAYO"; break;
                case 6: result = "JUNIO"; break;
                case 7: result = "JULIO"; break;
                case 8: result = "AGOSTO"; break;
                case 9: result = "SEPTIEMBRE"; break;
                case 10: result = "OCTUBRE"; break;
                case 11: result = "NOVIEMBRE"; break;
                case 12: result = "DICIEMBRE"; break;
                // Months outside 1 to 12 give "DESCONOCIDO".
                default: result = "DESCONOCIDO"; break;
            }
            return result;
        }
    }
}
