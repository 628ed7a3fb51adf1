// Stand-in for MicroStation's COM interop (Bentley.Interop.MicroStationDGN): points, ranges,
// matrices and transforms, computed for real.
using System;
using System.Collections.Generic;

namespace Bentley.Interop.MicroStationDGN
{
    public struct Point3d
    {
        public double X;
        public double Y;
        public double Z;
    }

    /// <summary>
    /// An axis-aligned box from its lowest to its highest corner.
    /// </summary>
    public struct Range3d
    {
        public Point3d Low;
        public Point3d High;
    }

    /// <summary>
    /// A 3 x 3 matrix stored by rows.
    /// </summary>
    public struct Matrix3d
    {
        public Point3d RowX;
        public Point3d RowY;
        public Point3d RowZ;
    }

    /// <summary>
    /// A matrix followed by a translation: p' = Matrix * p + Translation.
    /// </summary>
    public struct Transform3d
    {
        public Matrix3d Matrix;
        public Point3d Translation;
    }

    /// <summary>
    /// The arithmetic the stand-in's elements share.
    /// </summary>
    internal static class Geometry
    {
        internal static Point3d Point(double x, double y, double z)
        {
            Point3d p;
            p.X = x;
            p.Y = y;
            p.Z = z;
            return p;
        }

        static double Dot(Point3d a, Point3d b)
        {
            return a.X * b.X + a.Y * b.Y + a.Z * b.Z;
        }

        internal static Point3d Multiply(Matrix3d m, Point3d p)
        {
            return Point(Dot(m.RowX, p), Dot(m.RowY, p), Dot(m.RowZ, p));
        }

        internal static Matrix3d Multiply(Matrix3d a, Matrix3d b)
        {
            Point3d columnX = Point(b.RowX.X, b.RowY.X, b.RowZ.X);
            Point3d columnY = Point(b.RowX.Y, b.RowY.Y, b.RowZ.Y);
            Point3d columnZ = Point(b.RowX.Z, b.RowY.Z, b.RowZ.Z);
            Matrix3d m;
            m.RowX = Point(Dot(a.RowX, columnX), Dot(a.RowX, columnY), Dot(a.RowX, columnZ));
            m.RowY = Point(Dot(a.RowY, columnX), Dot(a.RowY, columnY), Dot(a.RowY, columnZ));
            m.RowZ = Point(Dot(a.RowZ, columnX), Dot(a.RowZ, columnY), Dot(a.RowZ, columnZ));
            return m;
        }

        internal static Point3d Apply(Transform3d t, Point3d p)
        {
            Point3d q = Multiply(t.Matrix, p);
            return Point(q.X + t.Translation.X, q.Y + t.Translation.Y, q.Z + t.Translation.Z);
        }

        /// <summary>
        /// The smallest box holding every point; a box of no size at the origin when there are none.
        /// </summary>
        internal static Range3d RangeOf(IEnumerable<Point3d> points)
        {
            Range3d r = new Range3d();
            bool first = true;
            foreach (Point3d p in points)
            {
                if (first)
                {
                    r.Low = p;
                    r.High = p;
                    first = false;
                }
                r.Low = Point(Math.Min(r.Low.X, p.X), Math.Min(r.Low.Y, p.Y), Math.Min(r.Low.Z, p.Z));
                r.High = Point(Math.Max(r.High.X, p.X), Math.Max(r.High.Y, p.Y), Math.Max(r.High.Z, p.Z));
            }
            return r;
        }

        /// <summary>
        /// The box of a block of text: columns character widths wide and rows heights high, placed
        /// about the origin by the justification, then turned and scaled by the orientation.
        /// </summary>
        internal static Range3d TextBox(Point3d origin, Matrix3d orientation, TextStyle style, int columns, int rows)
        {
            double w = style.Width * columns;
            double h = style.Height * rows;
            double x0 = 0.0;
            double y0 = 0.0;
            switch (style.Justification)
            {
                case MsdTextJustification.msdTextJustificationCenterCenter:
                    x0 = -w / 2.0;
                    y0 = -h / 2.0;
                    break;
                case MsdTextJustification.msdTextJustificationRightCenter:
                    x0 = -w;
                    y0 = -h / 2.0;
                    break;
            }
            List<Point3d> corners = new List<Point3d>();
            foreach (Point3d local in new Point3d[] { Point(x0, y0, 0), Point(x0 + w, y0, 0), Point(x0, y0 + h, 0), Point(x0 + w, y0 + h, 0) })
            {
                Point3d turned = Multiply(orientation, local);
                corners.Add(Point(origin.X + turned.X, origin.Y + turned.Y, origin.Z + turned.Z));
            }
            return RangeOf(corners);
        }
    }
}
