/*
 * Unit tests for the import helpers: the expression calculator, MathParser, the connector state
 * change, point comparison and the on-segment check. Each test builds its own inputs and reads
 * results directly, with no command or dialog involved.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading;
using Autodesk.Revit.DB;
using RVTFabExchange.Import;
using Xunit;

namespace Tests
{
    public class HelperTests
    {
        /// <summary>
        /// Returns whatever code returns. The culture is restored in finally, so a test that throws
        /// inside code cannot leave de-DE set on the thread for later tests.
        /// </summary>
        internal static T InCulture<T>(string culture, Func<T> code)
        {
            CultureInfo current = Thread.CurrentThread.CurrentCulture;
            Thread.CurrentThread.CurrentCulture = new CultureInfo(culture);
            try
            {
                return code();
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = current;
            }
        }

        [Fact]
        public void ExpressionCalculator_KeepsOperatorOrder_InvariantCulture_AndRethrowsErrors()
        {
            // 2+3*4 gives 14, so multiplication binds before addition; working left to right would
            // give 20.
            Assert.Equal(14, ExpressionCalculator.Calculate("2+3*4"));
            // Under de-DE the comma is the decimal separator, yet '1.5' still reads as one and a
            // half, giving 3.
            Assert.Equal(3, InCulture("de-DE", () => ExpressionCalculator.Calculate("1.5*2")));
            Exception error = Assert.ThrowsAny<Exception>(() => ExpressionCalculator.Calculate("2+"));
            // The exact type is checked, so the error is rethrown as a base Exception rather than
            // a subclass.
            Assert.Equal(typeof(Exception), error.GetType());
        }

        [Fact]
        public void MathParser_GoesLeftToRight_PrefersDimensionNames_AndRejectsBadOperands()
        {
            // The dimension named '2' shadows the number 2, and names match regardless of case, so
            // '2*w' reads as 5*10 = 50.
            List<ImpDimension> dimensions = new List<ImpDimension> { new ImpDimension("W", 10), new ImpDimension("2", 5) };
            MathParser leftToRight = new MathParser("3+1*4", dimensions);
            MathParser names = new MathParser("2*w", dimensions);
            Assert.True(leftToRight.Evaluate() && names.Evaluate());

            // Unlike ExpressionCalculator, MathParser works strictly left to right: (3+1)*4 = 16,
            // not 7.
            Assert.Equal(16, leftToRight.Result);
            Assert.Equal(50, names.Result);
            // Result stays NaN until Evaluate has run.
            Assert.True(double.IsNaN(new MathParser("W", dimensions).Result));
            // Division by zero throws rather than giving infinity.
            Assert.Throws<DivideByZeroException>(() => new MathParser("W/0", dimensions).Evaluate());
            // Check rejects both a trailing operator and a leading minus with the same message.
            Assert.Contains("can't be evaluated", Assert.ThrowsAny<Exception>(() => new MathParser("W+", dimensions).Check()).Message);
            Assert.Contains("can't be evaluated", Assert.ThrowsAny<Exception>(() => new MathParser("-W", dimensions).Check()).Message);
        }

        [Fact]
        public void CreatedConnector_RequireConnector_MovesToRequiredByFitting()
        {
            Connector connector = new Connector();
            CreatedConnector created = new CreatedConnector(connector, CreatedConnector.ModelType.Fitting);
            // A new fitting connector starts as NotRquiredYet. The test forces the second-time
            // state to reach the transition it checks.
            Assert.Equal(CreatedConnector.State.NotRquiredYet, created.Status);
            created.Status = CreatedConnector.State.SecondTimeRequiered;

            // RequireConnector hands back the very connector it wraps and moves the state to
            // RequieredByFitting.
            Assert.Same(connector, created.RequireConnector());
            Assert.Equal(CreatedConnector.State.RequieredByFitting, created.Status);
        }

        [Fact]
        public void XyzComparer_EqualWithinTheHostTolerance_AndFoundInASetAcrossARoundingStep()
        {
            XyzComparer comparer = new XyzComparer();
            HashSet<XYZ> points = new HashSet<XYZ>(comparer) { new XYZ(1, 2, 3) };

            // A difference of 1e-10 is within the tolerance and 1e-6 is not. The set lookup just
            // below 1 also shows that the hash code agrees for points the comparer calls equal.
            Assert.True(comparer.Equals(new XYZ(1, 2, 3), new XYZ(1 + 1e-10, 2, 3)));
            Assert.False(comparer.Equals(new XYZ(1, 2, 3), new XYZ(1 + 1e-6, 2, 3)));
            Assert.Contains(new XYZ(1 - 1e-10, 2, 3), points);
        }

        [Fact]
        public void CreatedCurveSegment_IsLocateOn_ForPointsOnTheSegmentAndItsEndsOnly()
        {
            CreatedCurveSegment segment = new CreatedCurveSegment(null, new XYZ(0, 0, 0), new XYZ(10, 0, 0));

            Assert.True(segment.IsLocateOn(new XYZ(4, 0, 0)));
            Assert.True(segment.IsLocateOn(new XYZ(0, 0, 0)));
            // Distances within the tolerance count as on the segment, so 1e-10 beside the end
            // point is on it. A point 0.001 off the line, past either end, or null is not.
            Assert.True(segment.IsLocateOn(new XYZ(10, 1e-10, 0)));
            Assert.False(segment.IsLocateOn(new XYZ(4, 0.001, 0)));
            Assert.False(segment.IsLocateOn(new XYZ(10.001, 0, 0)));
            Assert.False(segment.IsLocateOn(new XYZ(-1, 0, 0)));
            Assert.False(segment.IsLocateOn(null));
        }
    }
}
