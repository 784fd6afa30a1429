/*
 * Passes an image and a set of rectangle and eye coordinates to the native Calculate_Find function
 * through a DllManager, then returns the Result it produces as an int array. A static helper
 * separately polls the left mouse button through user32.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Drawing.Imaging;

namespace PCMainForms
{
    public class Face_Detect
    {
        public int[] CalculatePictureBoxLocation(int tx, int ty, int tw, int th, int leftEyeX, int rightEyeX, int eyeSize, int eyeY, System.Drawing.Image sourceImg)
        {

            // Copies the image into a new Bitmap and passes its GDI bitmap handle, which the
            // native call receives by value. Both are released after the call.
            Bitmap copy = new Bitmap(sourceImg);
            IntPtr ip1 = copy.GetHbitmap();

            Result result1 = new Result();


            // The three arrays line up by index (eight entries each), so an argument added or
            // reordered here must change in paramTypes and modePassValue too.
            object[] paramobjs = { ip1, tx, ty, tw, th, leftEyeX, rightEyeX, eyeY };

            System.Type[] paramTypes = { typeof(System.IntPtr), typeof(int), typeof(int), typeof(int), typeof(int), typeof(int), typeof(int), typeof(int)



                                       };
            DllManager.ModePass[] modePassValue = { DllManager.ModePass.ByValue, DllManager.ModePass.ByValue, DllManager.ModePass.ByValue, DllManager.ModePass.ByValue, DllManager.ModePass.ByValue, DllManager.ModePass.ByValue, DllManager.ModePass.ByValue,


                                                      DllManager.ModePass.ByValue};



            // Giving Result's type as the return type makes Invoke hand back a boxed Result, which
            // the cast below unboxes.
            System.Type t1 = result1.GetType();
            // The library is loaded on each call and unloaded right after the call.
            dllManager.LoadFun("Capover", "Calculate_Find");
            Object cRet = dllManager.Invoke(paramobjs, paramTypes, modePassValue, t1, "Calculate_Find");
            result1 = (Result)cRet;
            dllManager.UnLoadDll();
            Win32.DeleteObject(ip1);
            copy.Dispose();



            // The order here is x, y, width, height, angle, which differs from the field order in
            // Result.
            int[] pre_true = { result1.x, result1.y, result1.width, result1.height, result1.angle };
            return pre_true;
        }


        [DllImport("user32.dll", EntryPoint = "GetAsyncKeyState")]
        private static extern short GetAsyncKeyState(int nVirtKey);

        public static bool GetCurrentLeftMouseIsDowning()
        {
            int result = 0;
            // Virtual key 1 is the left mouse button, and any nonzero state counts as down.
            result = GetAsyncKeyState(1);

            return result != 0;
        }


        /// <summary>
        /// 人脸检测结果
        /// </summary>
        public struct Result
        {
            /// 角度
            public int angle;
            /// X坐标
            public int x;
            /// Y坐标
            public int y;

            /// 宽度
            public int width;

            /// 高度
            public int height;


        };

        /// <summary>
        /// One shared instance per Face_Detect that each CalculatePictureBoxLocation call loads and
        /// unloads.
        /// </summary>
        private DllManager dllManager = new DllManager();

    }

}
