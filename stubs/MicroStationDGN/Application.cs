// Stand-in for MicroStation's COM interop (Bentley.Interop.MicroStationDGN): the application,
// holding one design file in memory, with the geometry and element factories the routines call.
using System;
using System.Collections.Generic;
using System.IO;

namespace Bentley.Interop.MicroStationDGN
{
    /// <summary>
    /// A new Application opens an empty design file whose one level, "Default", is the active
    /// level. Element templates are not used by the stand-in.
    /// </summary>
    public class Application
    {
        List<string> cellNames = new List<string>();

        public Application()
        {
            ActiveDesignFile = new DesignFile();
            ActiveSettings = new Settings(ActiveDesignFile.Levels["Default"]);
            ActiveModelReference = new ModelReference();
        }

        public DesignFile ActiveDesignFile { get; private set; }
        public Settings ActiveSettings { get; private set; }
        public ModelReference ActiveModelReference { get; private set; }

        /// <summary>
        /// The colour value that tells an element to take its level's colour.
        /// </summary>
        public int ByLevelColor()
        {
            return -1;
        }

        public Point3d Point3dFromXYZ(double x, double y, double z)
        {
            return Geometry.Point(x, y, z);
        }

        public Matrix3d Matrix3dIdentity()
        {
            return Matrix3dFromScale(1.0);
        }

        public Matrix3d Matrix3dFromScale(double scale)
        {
            Matrix3d m;
            m.RowX = Geometry.Point(scale, 0, 0);
            m.RowY = Geometry.Point(0, scale, 0);
            m.RowZ = Geometry.Point(0, 0, scale);
            return m;
        }

        /// <summary>
        /// A right-handed rotation by angle radians about the vector.
        /// </summary>
        public Matrix3d Matrix3dFromVectorAndRotationAngle(Point3d vector, double angle)
        {
            double length = Math.Sqrt(vector.X * vector.X + vector.Y * vector.Y + vector.Z * vector.Z);
            double x = vector.X / length;
            double y = vector.Y / length;
            double z = vector.Z / length;
            double c = Math.Cos(angle);
            double s = Math.Sin(angle);
            double t = 1.0 - c;
            Matrix3d m;
            m.RowX = Geometry.Point(t * x * x + c, t * x * y - s * z, t * x * z + s * y);
            m.RowY = Geometry.Point(t * x * y + s * z, t * y * y + c, t * y * z - s * x);
            m.RowZ = Geometry.Point(t * x * z - s * y, t * y * z + s * x, t * z * z + c);
            return m;
        }

        /// <summary>
        /// The matrix applied about the point, which stays where it is.
        /// </summary>
        public Transform3d Transform3dFromMatrix3dAndFixedPoint3d(Matrix3d matrix, Point3d point)
        {
            Point3d moved = Geometry.Multiply(matrix, point);
            Transform3d t;
            t.Matrix = matrix;
            t.Translation = Geometry.Point(point.X - moved.X, point.Y - moved.Y, point.Z - moved.Z);
            return t;
        }

        public LineElement CreateLineElement1(Element template, Point3d[] vertices)
        {
            return new LineElement(this, vertices);
        }

        public LineElement CreateLineElement2(Element template, Point3d startPoint, Point3d endPoint)
        {
            return new LineElement(this, new Point3d[] { startPoint, endPoint });
        }

        /// <summary>
        /// Text at the origin, with its own copy of the active text style.
        /// </summary>
        public TextElement CreateTextElement1(Element template, string text, Point3d origin, Matrix3d rotation)
        {
            return new TextElement(this, text, origin, rotation);
        }

        public TextNodeElement CreateTextNodeElement1(Element template, ref Point3d origin, Matrix3d rotation)
        {
            return new TextNodeElement(this, origin, rotation);
        }

        /// <summary>
        /// A cell holding the given elements, placed at the origin.
        /// </summary>
        public CellElement CreateCellElement1(string name, ref Element[] elements, Point3d origin)
        {
            return new CellElement(this, name, origin, (Element[])elements.Clone());
        }

        /// <summary>
        /// The named cell of the attached cell library, placed at the origin; throws when the
        /// library lacks it. The stand-in's cells hold no elements of their own.
        /// </summary>
        public CellElement CreateCellElement3(string cellName, Point3d origin, bool trueScale)
        {
            if (!cellNames.Contains(cellName))
            {
                throw new ArgumentException("Cell [" + cellName + "] is not in the attached cell library.");
            }
            return new CellElement(this, cellName, origin, new Element[0]);
        }

        /// <summary>
        /// Attaches a cell library in place of the one attached before. The stand-in's library is a
        /// text file with one cell name a line.
        /// </summary>
        public void AttachCellLibrary(string library)
        {
            List<string> names = new List<string>();
            foreach (string line in File.ReadAllLines(library))
            {
                if (line.Trim().Length > 0)
                {
                    names.Add(line.Trim());
                }
            }
            cellNames = names;
        }
    }
}
