/*
 * Carries the settings for one dimension as plain get/set properties with no checks. The drawing
 * routines read the points, level and draw mode for lines, and the terminator, angle and scale for
 * cells.
 */
using Bentley.Interop.MicroStationDGN;

namespace BridgeGroup
{
    public class DimensionParameters
    {
        #region Global Dimension Parameters

        MsdDrawingMode _drawMode;
        Point3d _startPoint, _endPoint;
        TextParameters _textParameters;
        double _length, _angle, _terminatorScale;
        string _terminator, _level;

        public TextParameters TextParameters
        {
            get { return _textParameters; }
            set { _textParameters = value; }
        }

        public Point3d StartPoint
        {
            get { return _startPoint; }
            set { _startPoint = value; }
        }
        public Point3d EndPoint
        {
            get { return _endPoint; }
            set { _endPoint = value; }
        }
        public double Length
        {
            get { return _length; }
            set { _length = value; }
        }
        /// <summary>
        /// Rotation of the terminator cell about the Z axis through StartPoint, in radians.
        /// </summary>
        public double Angle
        {
            get { return _angle; }
            set { _angle = value; }
        }
        /// <summary>
        /// Scale around StartPoint, where 1.0 keeps the cell's own size.
        /// </summary>
        public double TerminatorScale
        {
            get { return _terminatorScale; }
            set { _terminatorScale = value; }
        }
        public string Terminator
        {
            get { return _terminator; }
            set { _terminator = value; }
        }
        /// <summary>
        /// Level name; a name the design file does not hold leaves the line's level unchanged.
        /// </summary>
        public string Level
        {
            get { return _level; }
            set { _level = value; }
        }
        public MsdDrawingMode DrawMode
        {
            get { return _drawMode; }
            set { _drawMode = value; }
        }

        #endregion
    }
}
