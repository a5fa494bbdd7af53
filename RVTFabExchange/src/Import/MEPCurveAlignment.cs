/*
 * Supports import with three helpers. CreatedConnector keeps a created connector, the kind of
 * model that owns it and whether a fitting has claimed it. XyzComparer lets points that are almost
 * equal act as one key in hashed collections. CreatedCurveSegment pairs a created MEP curve with a
 * line segment for point-on-segment tests.
 */
using System;
using System.Collections.Generic;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Electrical;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.DB.Plumbing;

namespace RVTFabExchange.Import
{
    class CreatedConnector
    {
        public Connector Connector { get; set; }
        public enum State { NotRquiredYet, RequieredByFitting, SecondTimeRequiered }
        public State Status { get; set; }
        public enum ModelType { MEPCurve, Fitting, Family }
        public ModelType Type { get; set; }

        public CreatedConnector(Connector connector, ModelType type)
        {
            Connector = connector;
            Status = State.NotRquiredYet;
            Type = type;
        }

        /// <summary>
        /// Marks the connector as claimed by a fitting, then returns it.
        /// </summary>
        public Connector RequireConnector()
        {
            Status = State.RequieredByFitting;
            return Connector;
        }
    }

    class XyzComparer : IEqualityComparer<XYZ>
    {
        /// <summary>
        /// Points are equal when IsAlmostEqualTo, Revit's tolerance comparison, reports them equal.
        /// </summary>
        public bool Equals(XYZ pt1, XYZ pt2)
        {
            return pt1.IsAlmostEqualTo(pt2);
        }

        /// <summary>
        /// Points equal within the tolerance can lie on both sides of any rounding step of their
        /// coordinates, so all points share one hash and Equals alone tells them apart.
        /// </summary>
        public int GetHashCode(XYZ pt)
        {
            // Every point lands in one bucket, so a HashSet or Dictionary using this comparer
            // compares against all its entries on each lookup.
            return 0;
        }
    }

    class CreatedCurveSegment
    {
        private MEPCurve mepCurveInstance;
        private LineSegment segment;
        public MEPCurve MEPCurveInstance
        {
            get
            {
                return mepCurveInstance;
            }
        }
        public LineSegment Segment
        {
            get
            {
                return segment;
            }
        }

        /// <summary>
        /// The segment is fixed at construction, from start to end point.
        /// </summary>
        public CreatedCurveSegment(MEPCurve mepCurveInstance, XYZ startPoint, XYZ endPoint)
        {
            this.mepCurveInstance = mepCurveInstance;
            this.segment = new LineSegment(startPoint, endPoint);
        }

        public bool IsLocateOn(XYZ pt)
        {
            // A null point is treated as not on the segment.
            if (pt == null) return false;
            return segment.IsOnSegment(pt);
        }
    }
}
