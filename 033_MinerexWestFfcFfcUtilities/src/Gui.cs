/*
 * Shows message boxes through one static entry point that takes its owner window, title and
 * options from process-wide fields in Gui. The IDisposable Set... classes change one of those
 * fields for the life of a using block and restore the saved value in Dispose, so nested scopes
 * have to be disposed in the reverse order of their creation. When no parent is set, ParentWindow
 * falls back to whatever window is in the foreground when Handle is read. A zero handle selects
 * the MessageBox overload that has no owner.
 */
using System;
using System.Windows.Forms;
using System.Security;
using System.Runtime.InteropServices;

namespace Minerex.West.Ffc.FfcUtilities
{
    /// <summary>
    /// A singleton owner whose Handle is always zero; passing it as the parent makes Show use the
    /// MessageBox overload without an owner.
    /// </summary>
    public class NullWindow : IWin32Window
    {
        private NullWindow()
        {
        }
        private static NullWindow ourNullWindow = new NullWindow();

        public static IWin32Window Instance { get { return ourNullWindow; } }
        public IntPtr Handle { get { return IntPtr.Zero; } }
        public override string ToString()
        {
            return "0";
        }
    }

    /// <summary>
    /// Handle is not cached. Each read calls GetForegroundWindow, so the owner is whichever window
    /// is active when the box is shown, and the handle is zero when there is none.
    /// </summary>
    [SuppressUnmanagedCodeSecurity]
    public class ForegroundWindow : IWin32Window
    {
        private ForegroundWindow()
        {
        }

        private static ForegroundWindow ourForegroundWindow = new ForegroundWindow();
        public static IWin32Window Instance { get { return ourForegroundWindow; } }
        public IntPtr Handle { get { return GetForegroundWindow(); } }
        public override string ToString()
        {
            return Handle.ToString();
        }

        [DllImport("user32.dll", EntryPoint = "GetForegroundWindow", SetLastError = false)]
        private static extern IntPtr GetForegroundWindow();
    }
    /// <summary>
    /// Saves the current Gui.ourParentWindow in the constructor and writes it back in Dispose.
    /// Passing null restores the foreground-window fallback for the scope.
    /// </summary>
    public class SetParentWindow : IDisposable
    {
        public SetParentWindow(IWin32Window theWindow)
        {
            myOldWindow = Gui.ourParentWindow;
            Gui.ourParentWindow = theWindow;
        }
        private SetParentWindow()
        {
        }

        private IWin32Window myOldWindow;
        #region IDisposable Members

        public void Dispose()
        {
            Gui.ourParentWindow = myOldWindow;
        }

        #endregion
    }

    /// <summary>
    /// The same save-and-restore pattern, applied to the title that every Show call uses.
    /// </summary>
    public class SetMessageBoxTitle : IDisposable
    {
        public SetMessageBoxTitle(String theNew)
        {
            myOld = Gui.ourMessageBoxTitle;
            Gui.ourMessageBoxTitle = theNew;
        }
        private SetMessageBoxTitle()
        {
        }

        private String myOld;
        #region IDisposable Members

        public void Dispose()
        {
            Gui.ourMessageBoxTitle = myOld;
        }

        #endregion
    }

    public class SetMessageBoxOptions : IDisposable
    {
        public SetMessageBoxOptions(MessageBoxOptions theNew)
        {
            myOld = Gui.ourMessageBoxOptions;
            Gui.ourMessageBoxOptions = theNew;
        }
        private SetMessageBoxOptions()
        {
        }

        private MessageBoxOptions myOld;
        #region IDisposable Members

        public void Dispose()
        {
            Gui.ourMessageBoxOptions = myOld;
        }

        #endregion
    }

    public class Gui
    {
        public static IWin32Window ourParentWindow = null;
        public static String ourMessageBoxTitle = "Message";
        /// <summary>
        /// Zero means no MessageBoxOptions flags are set.
        /// </summary>
        public static MessageBoxOptions ourMessageBoxOptions = 0;
        public static IWin32Window ParentWindow { get { return ourParentWindow == null ? ForegroundWindow.Instance : ourParentWindow; } }

        public static void ShowInfo(String theMessage)
        {
            Show(ParentWindow, theMessage, ourMessageBoxTitle, MessageBoxButtons.OK, MessageBoxIcon.Information, MessageBoxDefaultButton.Button1, ourMessageBoxOptions);
        }
        public static void ShowError(String theMessage)
        {
            Show(ParentWindow, theMessage, ourMessageBoxTitle, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1, ourMessageBoxOptions);
        }
        public static void ShowWarning(String theMessage)
        {
            Show(ParentWindow, theMessage, ourMessageBoxTitle, MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1, ourMessageBoxOptions);
        }
        public static Boolean AskUser(String theMessage)
        {
            return AskUserYesNo(theMessage);
        }
        public static Boolean AskUserYesNo(String theMessage)
        {
            // Button1 makes Yes the default. Any result other than No counts as consent, including
            // the DialogResult.None returned when the box could not be shown.
            return Show(ParentWindow, theMessage, ourMessageBoxTitle, MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1, ourMessageBoxOptions) != DialogResult.No;
        }
        public static Boolean AskUserNoYes(String theMessage)
        {
            // Button2 makes No the default, and only an explicit Yes returns true, so a box that
            // could not be shown counts as No.
            return Show(ParentWindow, theMessage, ourMessageBoxTitle, MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2, ourMessageBoxOptions) == DialogResult.Yes;
        }
        private static DialogResult Show(IWin32Window theParent,
                               String theMessage,
                                String theTitle,
                                MessageBoxButtons theButtons,
                              MessageBoxIcon theBoxIcon,
                               MessageBoxDefaultButton theDefault,
                               MessageBoxOptions theOptions)
        {
            try
            {
                // ToInt64 compares the handle regardless of pointer size. A zero handle comes from
                // NullWindow or from having no foreground window.
                if (theParent.Handle.ToInt64() == 0)
                {
                    return MessageBox.Show(theMessage, theTitle, theButtons, theBoxIcon, theDefault, theOptions);
                }
                else
                {
                    return MessageBox.Show(theParent, theMessage, theTitle, theButtons, theBoxIcon, theDefault, theOptions);
                }
            }
            catch (Exception) // Sometimes there are issues between COM and MessageBox... 
            {
                // On any exception the message goes to the console and None is returned, which
                // AskUserYesNo and AskUserNoYes read in opposite ways.
                Console.WriteLine(theMessage);
                return DialogResult.None;
            }

        }
    }
}
