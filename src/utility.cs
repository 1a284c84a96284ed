/*
 * Declares an empty internal class with only a public parameterless constructor.
 */
using System.Windows.Forms;
using System.Drawing.Imaging;
using System.Data.OleDb;

internal class utility
{
    public utility()
    {
    }
}
