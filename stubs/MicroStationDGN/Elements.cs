// Stand-in for MicroStation's COM interop (Bentley.Interop.MicroStationDGN): lines, text, text
// nodes and cells with their geometry, level and tags. Nothing is rendered.
using System;
using System.Collections.Generic;

namespace Bentley.Interop.MicroStationDGN
{
    public abstract class Element
    {
        internal Element(Application application)
        {
            Level = application.ActiveSettings.Level;
            Tags = new Dictionary<string, string>();
        }

        public Level Level { get; set; }

        /// <summary>
        /// The mode the element was last shown in, or null when it was never shown.
        /// </summary>
        public MsdDrawingMode? DrawnMode { get; private set; }

        /// <summary>
        /// The element's tags: each tag definition's name with the value the tag holds.
        /// </summary>
        public Dictionary<string, string> Tags { get; private set; }

        internal ModelReference Model { get; set; }

        public abstract Range3d Range { get; }

        public void Redraw()
        {
            Redraw(MsdDrawingMode.msdDrawingModeNormal);
        }

        public void Redraw(MsdDrawingMode mode)
        {
            DrawnMode = mode;
        }

        /// <summary>
        /// Writes the element's changes to the model it is stored in; throws when it is in none.
        /// </summary>
        public void Rewrite()
        {
            if (Model == null)
            {
                throw new InvalidOperationException("The element is not stored in a model.");
            }
        }

        public abstract void Transform(Transform3d transform);

        public virtual bool IsTextElement()
        {
            return false;
        }

        /// <summary>
        /// Adds one tag for each definition of the set, holding that definition's default value.
        /// </summary>
        public void AddTags(TagSet tagSet)
        {
            foreach (TagDefinition definition in tagSet.TagDefinitions)
            {
                Tags[definition.Name] = definition.DefaultValue;
            }
        }
    }

    public class LineElement : Element
    {
        Point3d[] vertices;

        internal LineElement(Application application, Point3d[] vertices) : base(application)
        {
            this.vertices = (Point3d[])vertices.Clone();
        }

        public Point3d[] GetVertices()
        {
            return (Point3d[])vertices.Clone();
        }

        public override Range3d Range
        {
            get { return Geometry.RangeOf(vertices); }
        }

        public override void Transform(Transform3d transform)
        {
            for (int i = 0; i < vertices.Length; i++)
            {
                vertices[i] = Geometry.Apply(transform, vertices[i]);
            }
        }
    }

    /// <summary>
    /// Lines of text stacked downward from an origin, turned and scaled by its orientation, in its
    /// own copy of the text style active when it was made.
    /// </summary>
    public class TextElement : Element
    {
        Point3d origin;
        Matrix3d orientation;
        protected List<string> lines = new List<string>();

        internal TextElement(Application application, string text, Point3d origin, Matrix3d orientation) : base(application)
        {
            if (text != null)
            {
                lines.Add(text);
            }
            this.origin = origin;
            this.orientation = orientation;
            TextStyle = application.ActiveSettings.TextStyle.Copy();
        }

        public TextStyle TextStyle { get; private set; }

        /// <summary>
        /// The text's box: one character width per character of its longest line wide, and one
        /// height per line high.
        /// </summary>
        public Range3d Boundary
        {
            get
            {
                int columns = 0;
                foreach (string line in lines)
                {
                    columns = Math.Max(columns, line.Length);
                }
                return Geometry.TextBox(origin, orientation, TextStyle, columns, lines.Count);
            }
        }

        public override Range3d Range
        {
            get { return Boundary; }
        }

        public override void Transform(Transform3d transform)
        {
            origin = Geometry.Apply(transform, origin);
            orientation = Geometry.Multiply(transform.Matrix, orientation);
        }

        public override bool IsTextElement()
        {
            return true;
        }
    }

    /// <summary>
    /// A text element that starts with no lines; lines are added one by one.
    /// </summary>
    public class TextNodeElement : TextElement
    {
        internal TextNodeElement(Application application, Point3d origin, Matrix3d orientation) : base(application, null, origin, orientation)
        {
        }

        public void AddTextLine(string text)
        {
            lines.Add(text);
        }
    }

    /// <summary>
    /// A named group of elements placed at an origin, turned and scaled by its orientation.
    /// </summary>
    public class CellElement : Element
    {
        Element[] elements;

        internal CellElement(Application application, string name, Point3d origin, Element[] elements) : base(application)
        {
            Name = name;
            Origin = origin;
            Orientation = application.Matrix3dIdentity();
            this.elements = elements;
        }

        public string Name { get; private set; }
        public Point3d Origin { get; private set; }
        public Matrix3d Orientation { get; private set; }

        public Element[] GetSubElements()
        {
            return (Element[])elements.Clone();
        }

        /// <summary>
        /// The box of the cell's elements and its origin.
        /// </summary>
        public override Range3d Range
        {
            get
            {
                List<Point3d> corners = new List<Point3d>();
                corners.Add(Origin);
                foreach (Element element in elements)
                {
                    corners.Add(element.Range.Low);
                    corners.Add(element.Range.High);
                }
                return Geometry.RangeOf(corners);
            }
        }

        public override void Transform(Transform3d transform)
        {
            Origin = Geometry.Apply(transform, Origin);
            Orientation = Geometry.Multiply(transform.Matrix, Orientation);
            foreach (Element element in elements)
            {
                element.Transform(transform);
            }
        }
    }
}
