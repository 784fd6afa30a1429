/*
 * Calls a function in a native DLL chosen at run time. LoadFun loads the library and looks up a
 * function address. Invoke then builds a dynamic method whose IL pushes the arguments and makes an
 * indirect stdcall to that address, and runs it through reflection. The module handle and function
 * address are the shared state, so LoadFun must come before Invoke; UnLoadDll clears both.
 */
using System;
using System.Reflection.Emit;
using System.Runtime.InteropServices;

namespace PCMainForms
{
    /// <summary>
    /// 动态调用非托管DLL：LoadLibrary/GetProcAddress取得函数地址，再按给定的签名调用
    /// </summary>
    public class DllManager
    {
        /// <summary>
        /// 参数传递方式：值传递、引用传递
        /// </summary>
        public enum ModePass
        {
            ByValue = 0x0001,
            ByRef = 0x0002
        }

        [DllImport("kernel32.dll", EntryPoint = "LoadLibrary")]
        private static extern IntPtr LoadLibrary(string lpFileName);

        [DllImport("kernel32.dll", EntryPoint = "GetProcAddress")]
        private static extern IntPtr GetProcAddress(IntPtr hModule, string lpProcName);

        [DllImport("kernel32.dll", EntryPoint = "FreeLibrary")]
        private static extern bool FreeLibrary(IntPtr hModule);

        //DLL句柄
        private IntPtr hModule = IntPtr.Zero;
        //函数地址
        private IntPtr farProc = IntPtr.Zero;

        /// <summary>
        /// 装载DLL并取得函数地址
        /// </summary>
        /// <param name="dllName">DLL名（不带.dll）</param>
        /// <param name="funName">函数名</param>
        public void LoadFun(string dllName, string funName)
        {
            // The library is loaded only while no handle is held, so a later call naming another
            // DLL still searches the first library until UnLoadDll runs. Each call does replace
            // the function address.
            if (hModule == IntPtr.Zero)
            {
                hModule = LoadLibrary(dllName);
                if (hModule == IntPtr.Zero)
                    throw new DllNotFoundException("没有找到：" + dllName);
            }
            farProc = GetProcAddress(hModule, funName);
            if (farProc == IntPtr.Zero)
                throw new EntryPointNotFoundException("没有找到：" + funName);
        }

        /// <summary>
        /// 调用已取得地址的函数
        /// </summary>
        /// <param name="args">参数值</param>
        /// <param name="paramTypes">参数类型</param>
        /// <param name="modes">参数传递方式</param>
        /// <param name="returnType">返回类型，null为void</param>
        /// <param name="funName">函数名</param>
        /// <returns>返回值，void时为null</returns>
        public object Invoke(object[] args, Type[] paramTypes, ModePass[] modes, Type returnType, string funName)
        {
            if (hModule == IntPtr.Zero)
                throw new InvalidOperationException("函数库模块的句柄为空，请确保已进行LoadDll操作！");
            if (farProc == IntPtr.Zero)
                throw new InvalidOperationException("函数指针为空，请确保已进行LoadFun操作：" + funName);
            // modes needs at least as many entries as paramTypes. ByRef turns, for example, int
            // into int& in the signature.
            Type[] types = new Type[paramTypes.Length];
            for (int i = 0; i < paramTypes.Length; i++)
                types[i] = modes[i] == ModePass.ByRef ? paramTypes[i].MakeByRefType() : paramTypes[i];
            Type ret = returnType ?? typeof(void);

            DynamicMethod method = new DynamicMethod(funName, ret, types, typeof(DllManager).Module);
            ILGenerator il = method.GetILGenerator();
            for (int i = 0; i < types.Length; i++)
                il.Emit(OpCodes.Ldarg, (short)i);
            // The address is pushed as a 64-bit constant and Conv_I turns it into a native int,
            // the form calli expects in both 32- and 64-bit processes.
            il.Emit(OpCodes.Ldc_I8, farProc.ToInt64());
            il.Emit(OpCodes.Conv_I);
            il.EmitCalli(OpCodes.Calli, CallingConvention.StdCall, ret, types);
            il.Emit(OpCodes.Ret);
            // args must match types in count and order; for a void return the result is null.
            return method.Invoke(null, args);
        }

        /// <summary>
        /// 卸载DLL
        /// </summary>
        public void UnLoadDll()
        {
            if (hModule != IntPtr.Zero)
                FreeLibrary(hModule);
            hModule = IntPtr.Zero;
            farProc = IntPtr.Zero;
        }
    }
}
