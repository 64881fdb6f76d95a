/*
 * TCapture turns parts of the screen into Bitmap objects and converts between GDI+ bitmaps and WPF
 * bitmap sources. ScreenRec copies a rectangle through Graphics.CopyFromScreen, and ActiveWindow
 * feeds it the foreground window's bounds. FullScreen and SelectedRegion instead blit from the
 * desktop window's device context through the nested GDI32 and User32 P/Invoke wrappers. Each
 * returned Bitmap is new and belongs to the caller. The remaining methods hand captures to WPF or
 * load an image from a URI back into a Bitmap.
 */
namespace QuaneFen
{
    using System;
    using System.Drawing;
    using System.Drawing.Imaging;
    using System.Runtime.InteropServices;
    using System.Windows;
    using System.Windows.Forms;
    using System.Windows.Interop;
    using System.Windows.Media.Imaging;

    internal class TCapture
    {
        // Performs x,y rec screen capture of a given area
        public static Bitmap ScreenRec(Rectangle Area)
        {
            // The bitmap matches the area's size, and the screen's pixels at Area.Location are
            // copied to its top-left corner; a zero width or height makes the Bitmap constructor
            // throw, and nothing here catches it.
            Bitmap CaptureBitmap = new Bitmap(Area.Width, Area.Height);
            using (Graphics g = Graphics.FromImage(CaptureBitmap))
            {
                g.CopyFromScreen(Area.Location, new System.Drawing.Point(), Area.Size);
            }
            return CaptureBitmap;
        }

        // Does a C++ Full Screen Capture with DLLIMPORTS For XP & Up, Slower 
        public static Bitmap FullScreen()
        {
            try
            {
                // The virtual screen spans all monitors and may start at negative coordinates:
                // with a second 1920-pixel monitor left of the primary, iLeft is -1920 and iWidth
                // 3840, and BitBlt reads from that corner into the bitmap's 0,0.
                IntPtr hDesk = User32.GetDesktopWindow();
                IntPtr hSrce = User32.GetWindowDC(hDesk);
                int iLeft = SystemInformation.VirtualScreen.X;
                int iTop = SystemInformation.VirtualScreen.Y;
                int iWidth = SystemInformation.VirtualScreen.Width;
                int iHeight = SystemInformation.VirtualScreen.Height;
                IntPtr hDest = GDI32.CreateCompatibleDC(hSrce);
                IntPtr hBmp = GDI32.CreateCompatibleBitmap(hSrce, iWidth, iHeight);
                IntPtr hOldBmp = GDI32.SelectObject(hDest, hBmp);
                GDI32.BitBlt(hDest, 0, 0, iWidth, iHeight, hSrce, iLeft, iTop, GDI32.SRCCOPY);
                // The original bitmap is selected back before the memory DC is deleted, so hBmp is
                // free to be turned into a Bitmap and then deleted; FromHbitmap makes its own copy
                // of the pixels.
                GDI32.SelectObject(hDest, hOldBmp);
                GDI32.DeleteDC(hDest);
                User32.ReleaseDC(hDesk, hSrce);
                Bitmap bmp = System.Drawing.Image.FromHbitmap(hBmp);
                GDI32.DeleteObject(hBmp);
                return bmp;
            }
            catch (Exception)
            {
                // Any failure in the capture sequence returns null instead of a bitmap.
                return null;
            }
        }

        // Captures the rectangle of the current active window and retursn it as a bitmap
        public static Bitmap ActiveWindow()
        {
            try
            {
                IntPtr hWnd = User32.GetForegroundWindow(); // Get handle of current active window
                // No foreground window gives a zero handle, and a failed GetWindowRect falls
                // through; both cases return null.
                if (hWnd != IntPtr.Zero)
                {
                    User32.RECT rc = new User32.RECT(); // Inizialize a blank "RECT" structure to hold coordinates
                    if (User32.GetWindowRect(hWnd, ref rc)) // Retrieve the coordinates and save them to "rc"
                    {
                        return ScreenRec(rc.ToRectangle()); // Convert coordinates and call ScreenRec function *
                    }
                }

                return null;
            }
            catch (Exception)
            {
                return null;
            }
        }

        // Captures and returns the bitmap of the selected area
        public static Bitmap SelectedRegion(System.Drawing.Rectangle area)
        {
            // Same GDI sequence as FullScreen, but sized to the area and reading from its Left and
            // Top in screen coordinates; there is no try block here, so exceptions reach the
            // caller.
            IntPtr hDesk = User32.GetDesktopWindow();
            IntPtr hSrce = User32.GetWindowDC(hDesk);
            IntPtr hDest = GDI32.CreateCompatibleDC(hSrce);
            IntPtr hBmp = GDI32.CreateCompatibleBitmap(hSrce, area.Width, area.Height);
            IntPtr hOldBmp = GDI32.SelectObject(hDest, hBmp);
            GDI32.BitBlt(hDest, 0, 0, area.Width, area.Height, hSrce, area.Left, area.Top, GDI32.SRCCOPY);
            GDI32.SelectObject(hDest, hOldBmp);
            GDI32.DeleteDC(hDest);
            User32.ReleaseDC(hDesk, hSrce);
            Bitmap bmp = System.Drawing.Image.FromHbitmap(hBmp);
            GDI32.DeleteObject(hBmp);
            return bmp;
        }

        // Converts a bitmap to a BitmapSource and returns it for use in displaying the image
        public static BitmapSource ConvertFromBitmap(System.Drawing.Bitmap Captured)
        {
            // CreateBitmapSourceFromHBitmap copies the pixels, so the GDI bitmap is deleted after
            IntPtr hBmp = Captured.GetHbitmap();
            // Int32Rect.Empty takes the whole bitmap, no palette handle is passed, and the size
            // options keep the source's width and height.
            BitmapSource Capture = System.Windows.Interop.Imaging.CreateBitmapSourceFromHBitmap(
                hBmp,
                IntPtr.Zero,
                Int32Rect.Empty,
                System.Windows.Media.Imaging.BitmapSizeOptions.FromWidthAndHeight(Captured.Width, Captured.Height));  
            GDI32.DeleteObject(hBmp);

            return Capture;
        }

        // Converts a ImgSrc string for a BitmapImage to a bitmap image object
        public static Bitmap GetBitmapFromBitmapSource(string sourceUri)
        {
            try
            {
                // The image is converted to premultiplied 32-bit BGRA, the layout of the locked
                // bitmap below, whatever format it was decoded in.
                BitmapSource image = new FormatConvertedBitmap(new BitmapImage(new Uri(sourceUri)), System.Windows.Media.PixelFormats.Pbgra32, null, 0);
                // The Bitmap uses the matching premultiplied ARGB format so the pixel bytes can be
                // copied across without conversion.
                Bitmap ConvertedImg = new Bitmap(image.PixelWidth, image.PixelHeight, PixelFormat.Format32bppPArgb);
                BitmapData data = ConvertedImg.LockBits(new Rectangle(System.Drawing.Point.Empty, ConvertedImg.Size), ImageLockMode.WriteOnly, PixelFormat.Format32bppPArgb);
                // The buffer size is rows times the stride of the locked bitmap, so row padding is
                // honoured; after UnlockBits the pixels belong to ConvertedImg.
                image.CopyPixels(Int32Rect.Empty, data.Scan0, data.Height * data.Stride, data.Stride);
                ConvertedImg.UnlockBits(data);
                return ConvertedImg;
            }
            catch(Exception e)
            {
                // A bad URI or an undecodable image is logged and null is returned.
                TinyFunctions.LogError(e, true);
                return null;
            }
        }

        private class GDI32
        {
            /// <summary>
            /// Raster operation that makes BitBlt copy source pixels unchanged to the destination.
            /// </summary>
            public const int SRCCOPY = 0x00CC0020;

            [DllImport("gdi32.dll")]
            public static extern bool BitBlt(IntPtr hObject, int nXDest, int nYDest, int nWidth, int nHeight, IntPtr hObjectSource, int nXSrc, int nYSrc, int dwRop);

            [DllImport("gdi32.dll")]
            public static extern IntPtr CreateCompatibleBitmap(IntPtr hDC, int nWidth, int nHeight);

            [DllImport("gdi32.dll")]
            public static extern IntPtr CreateCompatibleDC(IntPtr hDC);

            [DllImport("gdi32.dll")]
            public static extern bool DeleteDC(IntPtr hDC);

            [DllImport("gdi32.dll")]
            public static extern bool DeleteObject(IntPtr hObject);

            [DllImport("gdi32.dll")]
            public static extern IntPtr SelectObject(IntPtr hDC, IntPtr hObject);
        }

        private class User32
        {
            /// <summary>
            /// Sequential layout keeps the fields in the order the native RECT uses, so
            /// GetWindowRect can fill it by reference.
            /// </summary>
            [StructLayout(LayoutKind.Sequential)]
            public struct RECT
            {
                public int Left;
                public int Top;
                public int Right;
                public int Bottom;

                public System.Drawing.Rectangle ToRectangle()
                {
                    // Native RECT holds edges, not sizes: Left 100, Top 50, Right 900, Bottom 650
                    // becomes an 800 by 600 rectangle at 100,50.
                    return new Rectangle(Left, Top, Right - Left, Bottom - Top);
                }
            }

            [DllImport("user32.dll")]
            public static extern IntPtr GetDesktopWindow();

            [DllImport("user32.dll")]
            public static extern IntPtr GetWindowDC(IntPtr hWnd);

            [DllImport("user32.dll")]
            public static extern IntPtr ReleaseDC(IntPtr hWnd, IntPtr hDC);

            [DllImport("user32.dll", SetLastError = true)]
            public static extern bool GetWindowRect(IntPtr hWnd, ref RECT lpRect);

            [DllImport("user32.dll", SetLastError = true)]
            public static extern IntPtr WindowFromPoint(System.Drawing.Point pt);

            [DllImport("user32.dll", SetLastError = true)]
            public static extern IntPtr GetForegroundWindow();

            [DllImport("user32.dll", SetLastError = true)]
            public static extern bool SetForegroundWindow(IntPtr hWnd);
        }
    }
}
