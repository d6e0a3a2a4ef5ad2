using System;
using System.Runtime.InteropServices;
using System.Text;

namespace ZalvaNex.WinAPI
{
    ///<summary>EnumWindows 的回调：返回 true 继续枚举</summary>
    public delegate bool CallBack(int hwnd, int lParam);

    public static class User32
    {
        [DllImport("user32.dll", CharSet = CharSet.Unicode)]
        public static extern IntPtr FindWindow(string className, string windowName);

        [DllImport("user32.dll")]
        public static extern bool SetForegroundWindow(IntPtr hwnd);

        [DllImport("user32.dll")]
        public static extern int EnumWindows(CallBack callBack, int lParam);

        [DllImport("user32.dll")]
        public static extern int GetParent(int hwnd);

        [DllImport("user32.dll")]
        public static extern int IsWindowVisible(int hwnd);

        [DllImport("user32.dll", CharSet = CharSet.Unicode)]
        public static extern int GetWindowText(int hwnd, StringBuilder text, int maxCount);

        [DllImport("user32.dll")]
        public static extern int GetWindowThreadProcessId(int hwnd, out uint processId);
    }
}
