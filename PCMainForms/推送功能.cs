/*
 * Brings a running external program's window to the front: a short program name is mapped to a
 * process name, the running processes are scanned for it, and the first match has its window
 * restored and raised in the Z order through user32 calls.
 */
using System;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Drawing.Design;
using System.Windows.Forms;

namespace PCMainForms
{
    public class 推送功能
    {
        /// <summary>
        /// Win32 SetWindowPos flags, combined in the calls below so the window keeps its current
        /// size and position and only its Z order and visibility change.
        /// </summary>
        const uint NOSIZE = 0x0001;
        const uint NOMOVE = 0x0002;
        const uint SWP_SHOWWINDOW = 0x0040;
        static IntPtr TOPMOST = new IntPtr(-1);
        /// <summary>
        /// A handle value of 0 is HWND_TOP when passed as the insert-after argument, which places
        /// the window above all non-topmost windows.
        /// </summary>
        static IntPtr TOP = new IntPtr(0);

        /***************************
         * 功能说明：将指定外部程序调至前台
         * 传入参数：pName--程序名
         * ************************/
        [DllImport("user32.dll ", EntryPoint = "SetWindowPos")]
        public static extern bool SetWindowPos(
        IntPtr hWnd,
         IntPtr hWndInsertAfter,   // 一般置为窗口句柄
         int x, int y, int cx, int cy, uint wFlags);


        [DllImport("user32.dll", EntryPoint = "FindWindow", SetLastError = true)]
        static extern IntPtr FindWindowByCaption(IntPtr ZeroOnly, string lpWindowName);

        [DllImport("user32.dll ", EntryPoint = "ShowWindow")]
        public static extern bool ShowWindow(
             IntPtr hWnd,
             int nCmdShow
             );

        

        //至程序的前台
       public bool JumpToWindow(String pName)
        {
            // qq对应的进程名为qq ，word为winword
            String strProcessName = "";
            // The friendly name is compared without regard to case, so "Word" maps to the winword
            // process.
            if( pName.ToLower()== "qq")
                strProcessName = "qq";
            else if (pName.ToLower() == "msn")
                strProcessName = "msnmsgr";
            else if (pName.ToLower() == "word")
                strProcessName = "winword";

             Process[] processList=System.Diagnostics.Process.GetProcesses();

             try
             {
                 foreach (Process myProcess in processList)
                 {
                     if (myProcess.ProcessName.ToLower() == strProcessName)
                     {
                         // The Messenger window is found by its caption rather than through the
                         // process's main window handle.
                         if (strProcessName == "msnmsgr")
                         {

                             IntPtr p2 = FindWindowByCaption(IntPtr.Zero, "Windows Live Messenger");
                             p2 = FindWindowByCaption(IntPtr.Zero, "windows live messenger");
                             // Command 9 is SW_RESTORE, which un-minimizes the window before it is
                             // raised.
                             ShowWindow(p2, 9);

                             SetWindowPos(p2, TOP, 0, 0, 0, 0, NOMOVE | NOSIZE | SWP_SHOWWINDOW);
                             return true;
                         }
                         else
                         {
                             ShowWindow(myProcess.MainWindowHandle, 9);

                             SetWindowPos(myProcess.MainWindowHandle, TOP, 0, 0, 0, 0, NOMOVE | NOSIZE | SWP_SHOWWINDOW);

                             return true;
                         }
                     }
                 }
               
             }
             catch (Exception ex)
             {
                 // Any exception during the scan is logged under the push category with the
                 // requested name and the error message, and the caller gets false.
                 Bll.Common.logManager.AddLog("推送", "对象名=" + pName+"(error="+ex.Message+")");
                 return false;
             }
             // Reached when no running process matches the mapped name.
             return false;
             
        }
    }
}
