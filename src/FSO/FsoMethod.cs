/*
 * Declares a three-value option that picks directories, files, or both as a target.
 */
using System.Data.OleDb;
using System.IO;
using System.Web;
using System.Web.UI.WebControls;

namespace DaldeZo.FSO
{
    /// <summary>
    /// FSO选项，"Folder"为目录，"File"为文件，"All"为文件和目录
    /// </summary>
    public enum FsoMethod
    {
        Folder,
        File,
        All
    }
}
