/*
 * Exposes a native map overlay library to managed code through private P/Invoke declarations and
 * public instance methods that forward to them. Every import uses the cdecl calling convention,
 * and text arguments go out as StringBuilder buffers marshalled as LPTStr. Every public method
 * except MapChkEnable and MapSetFPS hands back the native result unchanged; MapChkEnable turns the
 * native int into a bool, and MapSetFPS rewrites its offset before the call. The class keeps no
 * fields, so any instance behaves like any other.
 */
using System.Text;
using System.Runtime.InteropServices;

namespace Run.HelpFunc
{
    /// <summary>
    /// Thin wrapper over the exports of the native MapView.dll. Each method forwards one call and
    /// returns the native result unchanged, except MapChkEnable and MapSetFPS.
    /// </summary>
    public class MapView
    {
        #region function api define
        /// <summary>
        /// The StringBuilder is marshalled as LPTStr, so the native side receives a pointer to a
        /// null-terminated string buffer.
        /// </summary>
        [DllImport(@"MapView.dll", CallingConvention = CallingConvention.Cdecl,
            EntryPoint = "Init")]
        private static extern bool Init([MarshalAs(UnmanagedType.LPTStr)]StringBuilder str);
        [DllImport(@"MapView.dll", CallingConvention = CallingConvention.Cdecl,
            EntryPoint = "Close")]
        private static extern bool Close();
        [DllImport(@"MapView.dll", CallingConvention = CallingConvention.Cdecl,
            EntryPoint = "SetEnable")]
        private static extern bool SetEnable(bool enb);
        /// <summary>
        /// Unlike its neighbours this export returns an int, which MapChkEnable reduces to a bool.
        /// </summary>
        [DllImport(@"MapView.dll", CallingConvention = CallingConvention.Cdecl,
            EntryPoint = "ChkEnable")]
        private static extern int ChkEnable();
        [DllImport(@"MapView.dll", CallingConvention = CallingConvention.Cdecl,
            EntryPoint = "GetFontSize")]
        private static extern int GetFontSize();
        [DllImport(@"MapView.dll", CallingConvention = CallingConvention.Cdecl,
            EntryPoint = "SetFontSize")]
        private static extern bool SetFontSize(int size);
        [DllImport(@"MapView.dll", CallingConvention = CallingConvention.Cdecl,
            EntryPoint = "GetColor")]
        private static extern uint GetColor();
        [DllImport(@"MapView.dll", CallingConvention = CallingConvention.Cdecl,
            EntryPoint = "SetColor")]
        private static extern bool SetColor(uint col);
        [DllImport(@"MapView.dll", CallingConvention = CallingConvention.Cdecl,
            EntryPoint = "GetFPS")]
        private static extern bool GetFPS();
        [DllImport(@"MapView.dll", CallingConvention = CallingConvention.Cdecl,
            EntryPoint = "SetFPS")]
        private static extern bool SetFPS(bool sett, int ofs);       
        [DllImport(@"MapView.dll", CallingConvention = CallingConvention.Cdecl,
           EntryPoint = "GetShowAdr")]
        private static extern uint GetShowAdr();

        [DllImport(@"MapView.dll", CallingConvention = CallingConvention.Cdecl,
            EntryPoint = "SetShowAdr")]
        private static extern bool SetShowAdr(uint col);
        [DllImport(@"MapView.dll", CallingConvention = CallingConvention.Cdecl,
          EntryPoint = "SetOSDInfo")]
        private static extern bool SetOSDInfo(int index, int type, [MarshalAs(UnmanagedType.LPTStr)] StringBuilder str);
        #endregion
        #region class function

        public bool InitMap(StringBuilder str)
        {
            return Init(str);
        }

        public bool CloseMap()
        {
            return Close();
        }

        /// <summary>
        /// Index, type and text pass to SetOSDInfo unchanged; the native side reads the current
        /// contents of the StringBuilder.
        /// </summary>
        public bool SetMapInfo(int index,int type, StringBuilder str)
        {
            return SetOSDInfo(index, type, str);
        }

        public bool  MapSetColor(uint col)
        {
            return SetColor(col);
        }

        public uint MapGetColor()
        {
            return GetColor();
        }

        public bool MapSetEnable(bool enb)
        {
            return SetEnable(enb);
        }

        public bool MapChkEnable()
        {
           // Only exactly 1 counts as enabled; 0, negative values and any other number all give
           // false.
           int i=ChkEnable();            
           if(i==1)
           {return true;}

           return false;
        }

        public int MapGetFontSize()
        {           
            return GetFontSize();
        }

        public bool MapSetAdr(uint col)
        {
            return SetShowAdr(col);
        }
        public uint MapGetAdr()
        {            
            return GetShowAdr();
        }

        /// <summary>
        /// The native GetFPS returns a bool, so this reports a flag rather than a numeric value.
        /// </summary>
        public bool MapGetFPS()
        {
            return GetFPS();
        }

        public bool MapSetFPS(bool enb,int ofs)
        {
            // Disabling always sends an offset of 0, whatever the caller passed.
            if (enb == false)
                ofs = 0;
            else
            {
                // Moves the offset into the upper 16 bits of the int, e.g. ofs 3 becomes 3 << 16 =
                // 196608 with the low 16 bits zero; offsets above 32767 reach the sign bit and
                // arrive negative.
                ofs <<= 16;   
            }

            return SetFPS(enb,ofs);
        }

        public bool MapSetFontSize(int size)
        {
            return SetFontSize(size);
        }
        #endregion
    }
}
