// Stand-in for ingeodrawer.TPWin32Main, from the maker's libraries that can't be had here: the
// host's main window, given by its handle, as the owner of the add-in's window.
using System;
using System.Windows.Forms;

namespace ingeodrawer
{
    public class TPWin32Main : IWin32Window
    {
        public TPWin32Main(IntPtr handle)
        {
            Handle = handle;
        }

        public IntPtr Handle { get; }
    }
}
