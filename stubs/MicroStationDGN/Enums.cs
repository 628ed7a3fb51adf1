// Stand-in for MicroStation's COM interop (Bentley.Interop.MicroStationDGN): the enumerations
// that the drawing routines use.
namespace Bentley.Interop.MicroStationDGN
{
    public enum MsdDrawingMode
    {
        msdDrawingModeNormal,
        msdDrawingModeTemporary
    }

    public enum MsdTextJustification
    {
        msdTextJustificationLeftBottom,
        msdTextJustificationCenterCenter,
        msdTextJustificationRightCenter
    }

    public enum MsdTagType
    {
        msdTagTypeCharacter
    }
}
