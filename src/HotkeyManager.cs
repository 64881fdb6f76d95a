namespace QuaneFen
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Runtime.InteropServices;
    using System.Windows;
    using System.Windows.Interop;
    using Keys = System.Windows.Forms.Keys;

    /// <summary>
    /// Registers system-wide hotkeys on a window and raises each one's Pressed when Windows sends
    /// its WM_HOTKEY to that window.
    /// </summary>
    public class HotkeyManager
    {
        private const int WM_HOTKEY = 0x0312;

        private IntPtr Handle;

        // The registered hotkeys by id. Hotkey is a struct, so each entry is a copy that keeps its
        // own handler.
        private Dictionary<int, Hotkey> Hotkeys = new Dictionary<int, Hotkey>();

        public HotkeyManager(Window window)
        {
            // The window need not be shown; it only needs a handle to receive the messages.
            Handle = new WindowInteropHelper(window).EnsureHandle();
            HwndSource.FromHwnd(Handle).AddHook(WndProc);
        }

        // Registers the hotkey with Windows. A combination that another program already holds is
        // logged and not remembered.
        public void Register(Hotkey hotkey)
        {
            uint mods = 0;
            foreach (Modifiers m in hotkey.Modifers)
            {
                mods |= (uint)m;
            }

            if (RegisterHotKey(Handle, hotkey.id, mods, (uint)(hotkey.vk & Keys.KeyCode)))
            {
                Hotkeys[hotkey.id] = hotkey;
            }
            else
            {
                TinyFunctions.LogError(new Win32Exception(Marshal.GetLastWin32Error(), "Could not register the hotkey " + hotkey), true);
            }
        }

        // Unregisters every hotkey registered here
        public void UnRegister()
        {
            foreach (int id in Hotkeys.Keys)
            {
                UnregisterHotKey(Handle, id);
            }

            Hotkeys.Clear();
        }

        private IntPtr WndProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            // wParam holds the id given to RegisterHotKey.
            if (msg == WM_HOTKEY && Hotkeys.ContainsKey(wParam.ToInt32()))
            {
                handled = true;
                try
                {
                    Hotkeys[wParam.ToInt32()].Pressed();
                }
                catch (Exception ex)
                {
                    TinyFunctions.LogError(ex, true);
                }
            }

            return IntPtr.Zero;
        }

        [DllImport("user32.dll", SetLastError = true)]
        private static extern bool RegisterHotKey(IntPtr hWnd, int id, uint fsModifiers, uint vk);

        [DllImport("user32.dll", SetLastError = true)]
        private static extern bool UnregisterHotKey(IntPtr hWnd, int id);
    }
}
