/*
 * Holds the settings for drawing one piece of text: origin, draw mode, justification, underline
 * flag, size, rotation, font, level, scale and gap. Most of them match the parameters of Text's
 * drawing methods. It is a plain property bag with no checks, so any value, including zero or
 * negative sizes, is stored as given.
 */
using System;
using Bentley.Interop.MicroStationDGN;

namespace BridgeGroup
{
    public class TextParameters
    {
        private Point3d _origin;
        private MsdDrawingMode _drawMode;
        private MsdTextJustification _justification;
        private Boolean _isUnderlined;
        private Double _size;
        private Double _rotation;
        /// <summary>
        /// Font and Level start as empty strings rather than null. The numeric fields start at zero
        /// and the flag at false.
        /// </summary>
        private String _font = string.Empty;
        private String _level = string.Empty;
        private Double _scale;
        /// <summary>
        /// By the same name in Text.DrawTextUnderLine, the distance placed between the text and its
        /// underline.
        /// </summary>
        private Double _gap;

        /// <summary>
        /// Fills nothing in, so callers must set Size and Scale, since both would otherwise stay
        /// zero.
        /// </summary>
        public TextParameters()
        {
        }
        public Point3d Origin
        {
            get { return _origin; }
            set { _origin = value; }
        }
        public MsdDrawingMode DrawMode
        {
            get { return _drawMode; }
            set { _drawMode = value; }
        }
        public MsdTextJustification Justification
        {
            get { return _justification; }
            set { _justification = value; }
        }
        public Boolean IsUnderlined
        {
            get { return _isUnderlined; }
            set { _isUnderlined = value; }
        }
        public Double Size
        {
            get { return _size; }
            set { _size = value; }
        }
        public Double Rotation
        {
            get { return _rotation; }
            set { _rotation = value; }
        }
        public String Font
        {
            get { return _font; }
            set { _font = value; }
        }
        public String Level
        {
            get { return _level; }
            set { _level = value; }
        }
        public Double Scale
        {
            get { return _scale; }
            set { _scale = value; }
        }
        public Double Gap
        {
            get { return _gap; }
            set { _gap = value; }
        }
    }
}
