/*
 * Evaluates a flat formula of operands joined by + - * /, strictly left to right with no
 * precedence. Each operand is a dimension name, matched case-insensitively, or a number. Check
 * only resolves the operands, while Evaluate computes the result and stores it in Result, which is
 * NaN before either runs.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace RVTFabExchange.Import
{
    class MathParser
    {
        private double result;
        private string[] args;
        private List<ImpDimension> dimensions;
        const string splitPattern = @"([\+\-\*\/])";

        public double Result
        {
            get { return result; }
        }

        public MathParser(string input, List<ImpDimension> dimensions)
        {
            // The capturing group keeps each operator as its own element: "A+2*B" gives
            // ["A","+","2","*","B"], and with A=3, B=4 Evaluate yields (3+2)*4 = 20.
            args = Regex.Split(input, splitPattern);
            if (args.Length == 0)
            {
                throw new Exception("parameter does not seem valid");
            }
            this.dimensions = dimensions;
            result = double.NaN;
        }

        private double GetValue(string arg)
        {
            try
            {
                arg = arg.Trim();
                foreach (ImpDimension d in dimensions)
                {
                    // Dimension names are tried before numeric parsing, so a dimension named like
                    // a number takes precedence.
                    if (d.Name.Equals(arg, StringComparison.OrdinalIgnoreCase))
                    {
                        return d.Value;
                    }
                }
                // Parses with the current culture. A leading sign, as in "-3", splits into "",
                // "-", "3", and the empty first operand fails here.
                return Convert.ToDouble(arg);
            }
            catch (System.Exception e)
            {
                // Any lookup or parse error is rethrown with this prefix.
                throw new Exception("Formula argument can't be evaluated to double: " + e.Message);
            }
        }

        public bool Check()
        {
            int rem;
            // Operands and operators alternate, so a valid split has an odd count.
            Math.DivRem(args.Length, 2, out rem);
            if (rem != 1)
            {
                throw new Exception("It needs an odd argument count for formulas.");
            }
            result = GetValue(args[0]);
            // Operands at even indexes are resolved and their values discarded; operators are not
            // checked until Evaluate.
            for (int i = 1; i + 1 < args.Length; i += 2)
            {
                GetValue(args[i + 1]);
            }
            return true;
        }

        public bool Evaluate()
        {
            result = GetValue(args[0]);
            for (int i = 1; i + 1 < args.Length; i += 2)
            {
                double dVal = GetValue(args[i + 1]);
                // Folds into the running result, so each operator applies to everything computed
                // so far.
                result = GetDelegate(args[i]).Invoke(result, dVal);
            }
            return true;
        }

        private delegate double Operation(double a, double b);

        private Operation GetDelegate(string op)
        {
            switch (op)
            {
                case "+":
                    return new Operation(Add);
                case "-":
                    return new Operation(Subtract);
                case "*":
                    return new Operation(Multiply);
                case "/":
                    return new Operation(Divide);
                default:
                    throw new Exception("Invalid operator");
            }
        }

        private double Add(double a, double b)
        {
            return a + b;
        }

        private double Subtract(double a, double b)
        {
            return a - b;
        }

        private double Multiply(double a, double b)
        {
            return a * b;
        }

        private double Divide(double a, double b)
        {
            // A zero divisor throws DivideByZeroException instead of producing infinity, and
            // Evaluate does not wrap it.
            if (b != 0)
                return a / b;
            else
                throw new DivideByZeroException();
        }
    }
}
