/*
 * Reorders rows of a WinForms DataGridView in place. Each method copies a row's cell values one by
 * one onto a clone, removes the original, inserts the clone at the target index, then selects it
 * and makes its first cell current. Any exception, including one from a null CurrentRow, is
 * swallowed, and the grid is left as the failing step left it.
 */
namespace CyviNia
{
    using System;
    using System.Windows.Forms;

    public class DGVHelpers
    {
        public DGVHelpers()
        {
        }
        /// <summary>
        /// Moves the grid's last row to the current row's index and pushes the rows from there down
        /// by one. With rows A, B, C, D and B current (index 1), D is cut and inserted at 1, giving
        /// A, D, B, C.
        /// </summary>
        public static void PositionRowAtCurrentIndex(DataGridView dgv)
        {
            try
            {
                if (dgv != null)
                {
                    int current_i = dgv.CurrentRow.Index;
                    DataGridViewRow lastrow = dgv.Rows[dgv.Rows.Count - 1];
                    int i = lastrow.Index;
                    var row = (DataGridViewRow)lastrow.Clone();
                    dgv.Rows.RemoveAt(i);
                    for (int j = 0; j < lastrow.Cells.Count; j++)
                    {
                        row.Cells[j].Value = lastrow.Cells[j].Value;
                    }
                    dgv.Rows.Insert(current_i, row);
                    dgv.Rows[current_i].Selected = true;
                    dgv.CurrentCell = dgv.Rows[current_i].Cells[0];
                }
            }
            catch
            {
            }
        }
        /// <summary>
        /// Swaps the current row with the row below it. With rows A, B, C and B current (i = 1),
        /// removal leaves A, C, new_i is 2, and B is inserted last, giving A, C, B.
        /// </summary>
        public static void MoveRowDown(DataGridView dgv)
        {
            try
            {
                if (dgv != null)
                {
                    DataGridViewRow row_to_move = dgv.CurrentRow;
                    var clonedRow = (DataGridViewRow)row_to_move.Clone();
                    int i = dgv.CurrentRow.Index;
                    dgv.Rows.RemoveAt(i);
                    // After removal Count has shrunk by one, so i == Count, or i being the new-row
                    // placeholder's index, means the row was last and is reinserted where it was.
                    int new_i = (i == dgv.Rows.Count || i == dgv.NewRowIndex) ? i : i + 1;

                    for (int j = 0; j < row_to_move.Cells.Count; j++)
                    {
                        clonedRow.Cells[j].Value = row_to_move.Cells[j].Value;

                    }
                    dgv.Rows.Insert(new_i, clonedRow);
                    dgv.Rows[new_i].Selected = true;
                    dgv.CurrentCell = dgv.Rows[new_i].Cells[0];
                }
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// Swaps the current row with the one above it, and a first row (i = 0) goes back to 0.
        /// With A, B, C and C current, removal leaves A, B and C goes to index 1, giving A, C, B.
        /// </summary>
        public static void MoveRowUp(DataGridView dgv)
        {
            try
            {
                if (dgv != null)
                {
                    DataGridViewRow row_to_move = dgv.CurrentRow;

                    int i = dgv.CurrentRow.Index;
                    var clonedRow = (DataGridViewRow)row_to_move.Clone();

                    dgv.Rows.RemoveAt(i);
                    int new_i = (i == 0) ? 0 : i - 1;

                    for (int j = 0; j < row_to_move.Cells.Count; j++)
                    {
                        clonedRow.Cells[j].Value = row_to_move.Cells[j].Value;

                    }
                    dgv.Rows.Insert(new_i, clonedRow);
                    dgv.Rows[new_i].Selected = true;
                    dgv.CurrentCell = dgv.Rows[new_i].Cells[0];
                }
            }
            catch (Exception)
            {
            }
        }
    }
}
