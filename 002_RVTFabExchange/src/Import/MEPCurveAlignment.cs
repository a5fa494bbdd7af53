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
        /// Always moves to RequieredByFitting, whatever the previous status.
        /// </summary>
        public Connector RequireConnector()
        {
            Status = State.RequieredByFitting;
            return Connector;
        }
    }

    class XyzComparer : IEqualityComparer<XYZ>
    {
        public bool Equals(XYZ pt1, XYZ pt2)
        {
            // Tolerance-based, so two points can be equal without identical coordinates.
            return pt1.IsAlmostEqualTo(pt2);
        }

        /// <summary>
        /// Truncates each coordinate times 1000 toward zero and XORs the results, so (1.2345, 2, 0)
        /// hashes from 1234, 2000 and 0.
        /// </summary>
        public int GetHashCode(XYZ pt)
        {
            return ((int)(pt.X * 1000)).GetHashCode() ^ ((int)(pt.Y * 1000)).GetHashCode() ^ ((int)(pt.Z * 1000)).GetHashCode();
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

        public CreatedCurveSegment(MEPCurve mepCurveInstance, XYZ startPoint, XYZ endPoint)
        {
            this.mepCurveInstance = mepCurveInstance;
            this.segment = new LineSegment(startPoint, endPoint);
        }

        public bool IsLocateOn(XYZ pt)
        {
            // The cast to object makes this a plain reference test, so null never reaches the
            // segment check.
            if ((object)pt == null) return false;
            return segment.IsOnSegment(pt);
        }
    }
}
