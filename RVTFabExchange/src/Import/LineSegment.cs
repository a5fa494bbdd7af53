using Autodesk.Revit.DB;

namespace RVTFabExchange.Import
{
    class LineSegment
    {
        private XYZ startPoint;
        private XYZ endPoint;

        public LineSegment(XYZ startPoint, XYZ endPoint)
        {
            this.startPoint = startPoint;
            this.endPoint = endPoint;
        }

        /// <summary>
        /// True when the point lies between the ends, the ends included, within the host's point
        /// tolerance: the nearest point of the segment must be almost equal to it.
        /// </summary>
        public bool IsOnSegment(XYZ point)
        {
            XYZ direction = endPoint - startPoint;
            double lengthSquared = direction.DotProduct(direction);
            double t = lengthSquared == 0 ? 0 : (point - startPoint).DotProduct(direction) / lengthSquared;
            t = t < 0 ? 0 : t > 1 ? 1 : t;
            return point.IsAlmostEqualTo(startPoint + direction * t);
        }
    }
}
