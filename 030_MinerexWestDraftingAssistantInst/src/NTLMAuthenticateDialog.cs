using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;


namespace Minerex.West.DraftingAssistant.InstallShield
{
    public class NTLMAuthenticateDialog
    {
        /// <summary>
        /// P/Invoke the COM credential collection dialog
        /// </summary>
        [DllImport("Credui.dll")]
        private static extern int CredUIPromptForCredentials(IntPtr pwInfo, string pszTargetName, 
            IntPtr reserved, int dwAuthError,
            StringBuilder pszUserName, int ulUserNameMaxChars,
            StringBuilder pszPassword, int ulPasswordMaxChars,
            [MarshalAs(UnmanagedType.Bool)] ref bool pfSave, uint dwFlags);

        /// <summary>
        /// P/Invoke the confirmation COM API
        /// </summary>
        /// <param name="pszTargetName">hostname of the server being authenticated</param>
        /// <param name="bConfirm">Indicates whether you are confirming that the credentials for the target are good or no good</param>
        /// <returns> false if you pass in an invalid parameter</returns>
        [DllImport("Credui.dll")]
        private static extern int CredUIConfirmCredentials(string pszTargetName, [MarshalAs(UnmanagedType.Bool)] bool bConfirm);

        /// <summary>
        /// Static and shared for the whole process: the last confirmation result per host name,
        /// recorded by ConfirmCredentials.
        /// </summary>
        private static Dictionary<string, bool> _authSuccesses = new Dictionary<string, bool>();

        public delegate bool ConfirmNTLMCredentialsCallback(string hostname, string uname, string pword, string domain);

        /// <summary>
        /// Shows a Windows COM based dialog to collect credentials. The user supplied credentials are used to
        /// perform authentication via NTLM. If authentication is successful the underlying implementation notifies
        /// the Credentials Cache that the credentials are good, at which point the Credentials Cache will cache them
        /// and will remember them for next NTLM challenge. Conversely, if authentication is unsuccessful the Credentials
        /// Cache is notified and the cached credentials are discarded.
        /// </summary>
        public static DialogResult Show(string hostname, out string uname, out string pword, out string domain, NTLMAuthenticateDialog.ConfirmNTLMCredentialsCallback confirmCredsCallback) {
            // 255 is also passed as the max chars, so the buffer capacity and the declared limit
            // have to change together.
            var usernameRef = new StringBuilder(255);
            var passwordRef = new StringBuilder(255);
            bool saveChecked = true;
            const uint CREDUI_FLAGS_PERSIST = 4096;
            const uint CREDUI_FLAGS_EXPECT_CONFIRMATION = 131072;
            const uint CREDUI_FLAGS_GENERIC_CREDENTIALS = 262144;
            const uint CREDUI_FLAGS_ALWAYS_SHOW_UI = 128;
            uint flags = 0x0;
            // A host whose last confirmation failed gets CREDUI_FLAGS_ALWAYS_SHOW_UI, so the user
            // is prompted again instead of the cached bad credentials being reused. A host not
            // seen yet prompts normally.
            if (_authSuccesses.ContainsKey(hostname) && _authSuccesses[hostname] == false)
            {
                flags |= CREDUI_FLAGS_ALWAYS_SHOW_UI;
            }
            // EXPECT_CONFIRMATION means every return path after a successful prompt has to call
            // ConfirmCredentials, otherwise the credential stays pending in the cache.
            flags |= CREDUI_FLAGS_PERSIST | CREDUI_FLAGS_EXPECT_CONFIRMATION | CREDUI_FLAGS_GENERIC_CREDENTIALS;
            var userAcceptedCredentials = CredUIPromptForCredentials(IntPtr.Zero, hostname, IntPtr.Zero, 0, usernameRef, 255, passwordRef, 255,
                                                                    ref saveChecked, flags);
            uname = usernameRef.ToString();
            pword = passwordRef.ToString();
            var splitVals = uname.Split('\\');
            if (splitVals.Length == 1)
            {
                domain = null;
            }
            else
            {
                domain = splitVals[0];
                uname = splitVals[1];
            }
            // Cancel is the only result code checked. Any other non-zero code still goes on to the
            // callback with whatever the buffers hold.
            const int ERROR_CANCELLED = 1223;
            if (userAcceptedCredentials == ERROR_CANCELLED) return DialogResult.Cancel;
            try
            {
                var confirmed = confirmCredsCallback(hostname, uname, pword, domain);
                if (!confirmed)
                {
                    ConfirmCredentials(hostname, false);
                    return DialogResult.Retry;
                }
            } 
            catch 
            {
                ConfirmCredentials(hostname, false);
                return DialogResult.Retry;
            }
            ConfirmCredentials(hostname, true);
            return DialogResult.OK;
        }

        /// <summary>
        /// Notify the operating systems native credentials cache that we authenticated successfully (if we did).
        /// </summary>
        private static void ConfirmCredentials(string hostname, bool authSuccess)
        {
            _authSuccesses[hostname] = authSuccess;
            CredUIConfirmCredentials(hostname, authSuccess);
        }
    }
}
