using System;
using Bentley.Interop.MicroStationDGN;
using System.IO;

namespace BridgeGroup
{
    /// <summary>
    /// Inserts symbol cells into the active model. A cell library holding the named cells must be
    /// attached first.
    /// </summary>
    public class Cells
    {        
        public string MethodName { get; set; }

        Application microstationApplication { get; set; }

        /// <summary>
        /// Adds tags (CURRENTPROGRAMNAME|CURRENTPROGRAMUSER|USERTIME) to the selected element.
        /// </summary>
        /// <param name="cell"></param>
        void TagLine(CellElement cell)
        {
            // A new Tags object is built for each call, so it tags with the current MethodName.
            Tags tagging = new Tags(microstationApplication, MethodName);
            tagging.TagElement(cell);
        }

        /// <summary>
        /// Should be executed before adding any program cells.
        /// </summary>
        /// <param name="library"></param>
        /// <returns></returns>
        public bool AttachProgramCellLibrary(string library)
        {
            try
            {
                if (File.Exists(library))
                {
                    microstationApplication.AttachCellLibrary(library);
                    return true;
                }
            }
            catch (Exception ex) { AppCommon.LogEx(ex); }
            return false;
        }

        /// <summary>
        /// Creates and inserts a cell element at origin with size skale, and angle in radians.
        /// </summary>
        /// <param name="point"></param>
        /// <param name="angle"></param>
        /// <param name="skale"></param>
        /// <param name="cellname"></param>
        /// <returns></returns>
        public CellElement DrawTemporaryCell(Point3d point, double angle, double skale, string cellname)
        {
            // The temporary mode only builds and transforms the cell. The element is not displayed
            // and not added to the model.
            return DrawCell(point, angle, skale, cellname, MsdDrawingMode.msdDrawingModeTemporary);
        }

        /// <summary>
        /// Creates and inserts a cell element at origin with size skale, and angle in radians.
        /// </summary>
        /// <param name="point"></param>
        /// <param name="angle"></param>
        /// <param name="skale"></param>
        /// <param name="cellname"></param>
        /// <returns></returns>
        public CellElement DrawCell(Point3d point, double angle, double skale, string cellname)
        {
            return DrawCell(point, angle, skale, cellname, MsdDrawingMode.msdDrawingModeNormal);
        }

        /// <summary>
        /// Creates and inserts a cell element at origin with size skale (ie. 1.0 is normal sized element) and angle in radians based on MsdDrawingMode
        /// (normal, temporary, background).
        /// </summary>
        /// <param name="point"></param>
        /// <param name="angle"></param>
        /// <param name="skale"></param>
        /// <param name="cellname"></param>
        /// <param name="drawmode"></param>
        /// <returns></returns>
        public CellElement DrawCell(Point3d point, double angle, double skale, string cellname, MsdDrawingMode drawmode)
        {
            try
            {
                // A missing cell name throws here. That returns null, not an exception.
                CellElement cell = microstationApplication.CreateCellElement3(cellname, point, false);
                // Rotation about the Z axis runs before scaling, and both use the insertion point
                // as the fixed point, so the origin stays in place. For example, 1.5708 radians
                // with scale 2 gives a quarter turn and doubled size about the point.
                cell.Transform(microstationApplication.Transform3dFromMatrix3dAndFixedPoint3d(microstationApplication.Matrix3dFromVectorAndRotationAngle(microstationApplication.Point3dFromXYZ(0, 0, 1), angle), point));
                cell.Transform(microstationApplication.Transform3dFromMatrix3dAndFixedPoint3d(microstationApplication.Matrix3dFromScale(skale), point));
                // Any mode other than normal returns the cell without drawing or adding it. That
                // includes the background mode.
                if (drawmode != MsdDrawingMode.msdDrawingModeNormal)
                {
                    return cell;
                }
                else
                {
                    // The cell is drawn first, then added, then rewritten so the stored element
                    // matches the transformed geometry.
                    cell.Redraw();
                    microstationApplication.ActiveModelReference.AddElement(cell);
                    TagLine(cell);
                    cell.Rewrite();
                    return cell;
                }
            }
            catch (Exception ex) { AppCommon.LogEx(ex); }

            return null;
        }

        #region Constructor
        public Cells(Application microstationApplication)
        {
            this.microstationApplication = microstationApplication;
        }
        #endregion
    }

}
