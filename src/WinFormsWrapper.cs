/*
 * Wraps a WinForms user control for a host window. The control is created on first use and
 * reparented under a given handle. Close disposes and forgets it, so the next use creates a new
 * one.
 */
using System;
using System.Windows.Forms;

namespace Levfier
{
    internal class WinFormsWrapper<T> where T : System.Windows.Forms.UserControl, new()
    {

        #region Private Fields        

        private T _instance;

        #endregion


        #region Private Methods

        private void EnsureInstance()
        {
            if (_instance == null)
            {
                _instance = new T();
                _instance.CreateControl();
            }
        }

        #endregion

        #region Public Properties        

        public T Instance
        {
            get
            {
                // Every access goes through EnsureInstance, so reading Instance after Close builds
                // a fresh control.
                EnsureInstance();
                return _instance;
            }
        }

        #endregion
        #region Public Methods

        public void Open(IntPtr hWnd)
        {
            EnsureInstance();
            // SetParent places the control's window inside the host's window before the control is
            // shown.
            NativeMethods.SetParent(_instance.Handle, hWnd);
            _instance.Show();
        }
        public void GetBounds(out System.Drawing.Rectangle rect)
        {
            EnsureInstance();
            rect = _instance.Bounds;
        }

        public void Close()
        {
            if (_instance != null)
            {
                _instance.Dispose();
                _instance = null;
            }
        }

        #endregion
    }
}
