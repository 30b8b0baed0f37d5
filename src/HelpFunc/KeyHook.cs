/*
 * Installs a system-wide low-level keyboard hook through user32 and turns presses of chosen keys
 * into .NET events. StartHook registers KeyboardHookHandler, UnHook removes it, and the finalizer
 * also calls UnHook. On each key-down the handler maps the virtual-key code to a WPF Key. The
 * OnOffKey raises OnOnOffKeyPress, and any key in cdkey raises CDKeyPress, each with the current
 * Ctrl, Alt and Shift state. Every message is then passed on to the next hook.
 */
using System;
using System.Diagnostics;
using System.Windows.Input;
using System.Runtime.InteropServices;
using System.Collections.Generic;
namespace Run.HelpFunc
{
    public class KeyHook
    {
        /// <summary>
        /// Id of the low-level keyboard hook (WH_KEYBOARD_LL), which sees key events for the whole
        /// desktop.
        /// </summary>
        private const int LowLevelKeyboardHook = 13;

        private const int WM_KEYDOWN = 0x100;
        private const int WM_KEYUP = 0x101;
        private const int WM_SYSKEYDOWN = 0x104;
        private const int WM_SYSKEYUP = 0x105;

        private delegate IntPtr HookHandlerDelegate(int nCode, int wParam, ref KBHookStruct lParam);
        /// <summary>
        /// Kept in a static field so the delegate handed to native code is not garbage-collected
        /// while the hook is live.
        /// </summary>
        private static HookHandlerDelegate callbackPtr = null;
        private static IntPtr hookPtr = IntPtr.Zero;

		[DllImport("user32.dll", SetLastError = true)]
        private static extern nint SetWindowsHookEx(int idHook, HookHandlerDelegate callbackPtr, nint hInstance, uint dwThreadId);
        [DllImport("user32.dll", SetLastError = true)]
        private static extern bool UnhookWindowsHookEx(nint hhk);
        [DllImport("user32.dll", SetLastError = true)]
        private static extern nint CallNextHookEx(nint hhk, int nCode, int wParam, ref KBHookStruct lParam);
        [DllImport("kernel32.dll", CharSet = CharSet.Auto, SetLastError = true)]
        private static extern nint GetModuleHandle(string lpModuleName);


        public event EventHandler<GKeyEventArgs> OnOnOffKeyPress;
        public event EventHandler<GKeyEventArgs> CDKeyPress;

        public Key OnOffKey ;
        /// <summary>
        /// Receives the key event data the system passes for each event; only vkCode is read here.
        /// </summary>
        private struct KBHookStruct
        {
            public int vkCode;
            public int scanCode;
            public int flags;
            public int time;
            public int dwExtraInfo;
        }

        public KeyHook()
        {
            // F12 is the toggle key until a caller changes OnOffKey.
            OnOffKey = Key.F12;
            cdkey.Clear();
        }
        /// <summary>
        /// Keys that raise CDKeyPress. A key listed twice raises the event twice per press, and a
        /// key equal to OnOffKey never reaches this list because it is matched first.
        /// </summary>
        public List<Key> cdkey = new List<Key>();

        ~KeyHook()
        {
            UnHook();
        }

        /// <summary>
        /// Reads the shared static handle, so it reports true if any instance has hooked.
        /// </summary>
        public bool IsHook()
        {
            if (hookPtr == IntPtr.Zero)
                return false;

            return true;
        }
        public void StartHook()
        {            
            // The delegate is made once and is static, so later instances reuse the first
            // starter's handler, and its events fire rather than theirs.
            if (callbackPtr == null)
            {
                callbackPtr = new HookHandlerDelegate(KeyboardHookHandler);
            }            
            if (hookPtr == IntPtr.Zero)
            {
                // Passes the main executable's module handle, and thread id 0 so the hook covers
                // all threads on the desktop.
                using (Process curProcess = Process.GetCurrentProcess())
                {                    
                    using (ProcessModule curModule = curProcess.MainModule)
                    {
                        hookPtr = SetWindowsHookEx(LowLevelKeyboardHook,
                                                    callbackPtr,
                                                   GetModuleHandle(curModule.ModuleName),
                                                   0);
                    }
                }
            }
        }
        public void UnHook()
        {
            // The guard makes repeat calls do nothing, including the finalizer's call after an
            // explicit UnHook.
            if (hookPtr != IntPtr.Zero)
            {
                UnhookWindowsHookEx(hookPtr);
                hookPtr = IntPtr.Zero;
            }
        }

        //the main use
        private IntPtr KeyboardHookHandler(int nCode, int wParam, ref KBHookStruct lParam)
        {
            // Only messages with nCode 0 are handled, and only key-down messages; key-up messages
            // fall through untouched.
            if (nCode == 0)
                if (wParam == WM_KEYDOWN || wParam == WM_SYSKEYDOWN)
                {
                    Key k = KeyInterop.KeyFromVirtualKey(lParam.vkCode);
                    
                    if (k.CompareTo(OnOffKey) == 0)
                    {
                        bool ctrlDown, altDown, shiftDown;
                        ctrlDown = altDown = shiftDown = false;
                        
                        // Modifier state comes from WPF's Keyboard class rather than the hook
                        // data, and either the left or right key counts.
                        if (Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl))
                        {
                            ctrlDown = true;
                        }                       
                        if (Keyboard.IsKeyDown(Key.LeftAlt) || Keyboard.IsKeyDown(Key.RightAlt))
                        {
                            altDown = true;
                        }
                        if (Keyboard.IsKeyDown(Key.LeftShift) || Keyboard.IsKeyDown(Key.RightShift))
                        {
                            shiftDown = true;
                        }
                        
                        GKeyEventArgs e = new GKeyEventArgs(k, altDown, ctrlDown, shiftDown);
                        if (OnOnOffKeyPress != null)
                        {
                            OnOnOffKeyPress(this, e);
                        }
                        
                    }
                    else
                    {
                        // Each matching entry builds its own args and raises CDKeyPress
                        // separately.
                        foreach (Key countdownKey in cdkey)
                        {
                            if (k.CompareTo(countdownKey) == 0)
                            {
                                bool ctrlDown, altDown, shiftDown;
                                ctrlDown = altDown = shiftDown = false;

                                if (Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl))
                                {
                                    ctrlDown = true;
                                }
                                if (Keyboard.IsKeyDown(Key.LeftAlt) || Keyboard.IsKeyDown(Key.RightAlt))
                                {
                                    altDown = true;
                                }
                                if (Keyboard.IsKeyDown(Key.LeftShift) || Keyboard.IsKeyDown(Key.RightShift))
                                {
                                    shiftDown = true;
                                }

                                GKeyEventArgs e = new GKeyEventArgs(k, altDown, ctrlDown, shiftDown);
                                if (CDKeyPress != null)
                                {
                                    CDKeyPress(this, e);
                                }
                            }
                        }
                        
                    }
                    
                }            
            // Every message is forwarded, so the hook never swallows a key and other applications
            // still receive it.
            return CallNextHookEx(hookPtr, nCode, wParam, ref lParam);
        }
    }

}
