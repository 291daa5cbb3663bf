/*
 * Declares nested types for Form1: the dictionary format enum and a parameterless delegate.
 */
using System.Windows.Forms;
using System.Runtime.InteropServices;
using EBLibCLR;
using WeifenLuo.WinFormsUI.Docking;
using EBWin4.Properties;
using Microsoft.Web.WebView2.WinForms;
using System.Text.Json;
using System.Net.NetworkInformation;
using System.Media;
namespace EBWin4
{
    public partial class Form1 : Form
    {
        /// <summary>
        /// HTMLBuilder keeps its own copy of the first eight values in the same order, so T_STAR is
        /// 6 in both.
        /// </summary>
        private enum EBType
        {
            T_EB,
            T_EPWING,
            T_GAI,
            T_DEFAULT,
            T_PDIC,
            T_SQL,
            T_STAR,
            T_MDICT,
            T_EBXAC,
            None,
        };
        private delegate void ShowResultDelegate();
    }
}
