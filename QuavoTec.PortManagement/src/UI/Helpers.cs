/*
 * Styles WinForms DataGridView controls, sizes their columns and sorts SystemUser lists by a
 * column's data property name. SetGridDesign fixes the header height, bolds the header font and
 * uses window-coloured backgrounds. ResizeGridColumns splits the client width evenly across the
 * columns. SortSystemUserList returns an ordered list.
 */
using QuavoTec.PortManagement.TableModel;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace QuavoTec.PortManagement.UI
{
    public class Helpers
    {
        public static void SetGridDesign(DataGridView grid)
        {
            grid.RowHeadersWidth = 25;
            grid.ColumnHeadersHeight = 50;
            grid.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            grid.ColumnHeadersDefaultCellStyle.BackColor = SystemColors.Window;
            var headerFont = grid.ColumnHeadersDefaultCellStyle.Font;
            // A new Font is built from the current header font's name and size, because an
            // existing Font's style cannot be changed.
            grid.ColumnHeadersDefaultCellStyle.Font = new Font(headerFont.Name, headerFont.Size, FontStyle.Bold);
            grid.BackgroundColor = SystemColors.Window;
            grid.BorderStyle = BorderStyle.Fixed3D;
        }

        public static void ResizeGridColumns(DataGridView grid)
        {
            // Integer division spreads the width left after the row headers and a 5-pixel margin,
            // for example (530 - 25 - 5) / 4 = 125 each; with zero columns this throws
            // DivideByZeroException.
            var width = (grid.ClientSize.Width - grid.RowHeadersWidth - 5) / grid.Columns.Count;
            foreach (DataGridViewColumn col in grid.Columns)
            {
                col.Width = width;
            }
        }

        public static List<SystemUser> SortSystemUserList(List<SystemUser> list, string dataPropertyName, string direction)
        {
            // Only "1" sorts ascending; any other value, null included, sorts descending.
            if (direction == "1")
            {
                // An unmatched property name returns the same list instance unsorted; the matched
                // cases return a new list in a stable order.
                switch (dataPropertyName)
                {
                    case "Name":
                        list = list.OrderBy(o => o.Name).ToList();
                        break;
                    case "Domain":
                        list = list.OrderBy(o => o.Domain).ToList();
                        break;
                    case "Port":
                        list = list.OrderBy(o => o.Port).ToList();
                        break;
                }
            }
            else
            {
                switch (dataPropertyName)
                {
                    case "Name":
                        list = list.OrderByDescending(o => o.Name).ToList();
                        break;
                    case "Domain":
                        list = list.OrderByDescending(o => o.Domain).ToList();
                        break;
                    case "Port":
                        list = list.OrderByDescending(o => o.Port).ToList();
                        break;
                }
            }

            return list;
        }

    }
}
