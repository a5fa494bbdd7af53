/*
 * Evaluates an arithmetic expression string with DataTable.Compute and returns it as a double.
 * Syntax and evaluation errors are rethrown as plain Exceptions with the same message, and a null
 * or DBNull result also throws.
 */
using System.Data;
using System.Globalization;
using System;

namespace RVTFabExchange.Import
{
    public class ExpressionCalculator
    {
        /// <summary>
        /// The constructor is private, so the class is used only through the static Calculate.
        /// </summary>
        private ExpressionCalculator()
        {
        }

        public static double Calculate(string expression)
        {
            object value;
            try
            {
                using (DataTable table = new DataTable())
                {
                    table.Locale = CultureInfo.InvariantCulture;
                    value = table.Compute(expression, null);
                }
            }
            catch (SyntaxErrorException e)
            {
                throw new Exception(e.Message);
            }
            catch (EvaluateException e)
            {
                throw new Exception(e.Message);
            }

            if (value != null && value != DBNull.Value)
            {
                // Converts the computed value with the invariant culture.
                return Convert.ToDouble(value, CultureInfo.InvariantCulture);
            }
            throw new Exception("Can't compile formula.");
        }
    }
}
