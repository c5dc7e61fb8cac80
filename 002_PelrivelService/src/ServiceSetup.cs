/*
 * Called from the installer's commit step and from the --reconfigure command. ApplyAll runs its
 * three steps in order, each through TryStep, so a failure is discarded and the next step still
 * runs. The ACL and service descriptor steps read the current state and add to it. The directory
 * gets two inheritable allow rules, and the descriptor gets a Users entry only when no existing
 * entry grants all three rights. sc.exe is driven through RunSc.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Security.AccessControl;
using System.Security.Principal;
using Pelrivel;

namespace PelrivelService
{
    // Grants what the service needs:
    //   - Event Log source/log
    //   - ProgramData read/write for NetworkService and BUILTIN\Users
    //   - sc sdset so non-admin users can start/stop/query the service
    public static class ServiceSetup
    {
        private const int SERVICE_QUERY_STATUS = 4;
        private const int SERVICE_START = 16;
        private const int SERVICE_STOP = 32;
        /// <summary>
        /// These are the standard service access rights 0x4, 0x10 and 0x20; OR-ed together they
        /// give 52 (0x34).
        /// </summary>
        private const int DELEGATED_MASK = SERVICE_QUERY_STATUS | SERVICE_START | SERVICE_STOP;

        public static void ApplyAll()
        {
            TryStep("event source", EnsureEventSource);
            TryStep("ProgramData ACL", GrantProgramDataAcl);
            TryStep("service control delegation", DelegateServiceControlToUsers);
        }

        // Re-points the service at the built-in NetworkService account
        public static void ReconfigureAccount()
        {
            // sc expects a space after "obj=" and after "password="; the empty password goes with
            // the built-in account. The output is discarded and the exit code is not examined.
            RunSc("config " + Constants.SERVICE_NAME + " obj= \"NT AUTHORITY\\NetworkService\" password= \"\"", false);
        }

        /// <summary>
        /// Any exception from the step is discarded, so ApplyAll always reaches the next step.
        /// </summary>
        private static void TryStep(string name, Action step)
        {
            try
            {
                step();
            }
            catch (Exception)
            {
            }
        }

        private static void EnsureEventSource()
        {
            if (!EventLog.SourceExists(Constants.EVENTLOG_SOURCE))
            {
                EventLog.CreateEventSource(new EventSourceCreationData(Constants.EVENTLOG_SOURCE, Constants.EVENTLOG_LOG));
            }
        }

        private static void GrantProgramDataAcl()
        {
            var dir = Constants.APP_DATA_DIR;
            if (!Directory.Exists(dir))
                Directory.CreateDirectory(dir);

            var info = new DirectoryInfo(dir);
            var security = info.GetAccessControl();
            var inherit = InheritanceFlags.ContainerInherit | InheritanceFlags.ObjectInherit;
            // Grants read, write, append, attribute, execute and delete rights. ChangePermissions
            // and TakeOwnership are left out, so these accounts cannot alter the folder's
            // permissions.
            const FileSystemRights modify = FileSystemRights.ReadData | FileSystemRights.WriteData | FileSystemRights.AppendData
                | FileSystemRights.ReadExtendedAttributes | FileSystemRights.WriteExtendedAttributes
                | FileSystemRights.ExecuteFile | FileSystemRights.ReadAttributes | FileSystemRights.WriteAttributes
                | FileSystemRights.Delete | FileSystemRights.ReadPermissions | FileSystemRights.Synchronize;

            // With container and object inheritance and no propagation flags, the rule covers the
            // folder, its subfolders and its files.
            security.AddAccessRule(new FileSystemAccessRule(
                new SecurityIdentifier(WellKnownSidType.NetworkServiceSid, null), modify, inherit,
                PropagationFlags.None, AccessControlType.Allow));
            security.AddAccessRule(new FileSystemAccessRule(
                new SecurityIdentifier(WellKnownSidType.BuiltinUsersSid, null), modify, inherit,
                PropagationFlags.None, AccessControlType.Allow));

            // Nothing changes on disk until the updated rules are written back here.
            info.SetAccessControl(security);
        }

        private static void DelegateServiceControlToUsers()
        {
            // Reads the current descriptor as SDDL text; capture is true so the output is
            // returned.
            var current = RunSc("sdshow " + Constants.SERVICE_NAME, true);
            if (current == null)
                return;
            current = current.Trim();
            // Trimming removes the blank lines around sdshow output. Text that does not start with
            // a DACL ("D:"), such as an error message, leaves the descriptor unchanged.
            if (current.Length == 0 || !current.StartsWith("D:"))
                return;

            var descriptor = new RawSecurityDescriptor(current);
            if (descriptor.DiscretionaryAcl == null)
                return;

            var users = new SecurityIdentifier(WellKnownSidType.BuiltinUsersSid, null);
            // Example: an existing Users allow entry with mask 0x14 (query and start) gives 0x14 &
            // 0x34 = 0x14, not 0x34, so a new entry is still added. An entry that has all three
            // bits returns early, so repeated runs do not stack entries.
            foreach (var ace in descriptor.DiscretionaryAcl)
            {
                var common = ace as CommonAce;
                if (common != null && common.AceType == AceType.AccessAllowed
                    && common.SecurityIdentifier == users
                    && (common.AccessMask & DELEGATED_MASK) == DELEGATED_MASK)
                {
                    return; // already delegated
                }
            }

            var newAce = new CommonAce(AceFlags.None, AceQualifier.AccessAllowed, DELEGATED_MASK, users, false, null);
            // Inserting at index Count appends the entry after the existing ones.
            descriptor.DiscretionaryAcl.InsertAce(descriptor.DiscretionaryAcl.Count, newAce);
            var sddl = descriptor.GetSddlForm(AccessControlSections.All);
            // The whole descriptor, including the new entry, is written back in SDDL form.
            RunSc("sdset " + Constants.SERVICE_NAME + " " + sddl, false);
        }

        // Runs sc.exe; returns stdout when capture == true, else null
        private static string RunSc(string arguments, bool capture)
        {
            var startInfo = new ProcessStartInfo("sc", arguments);
            startInfo.UseShellExecute = false;
            startInfo.CreateNoWindow = true;
            startInfo.RedirectStandardOutput = true;
            startInfo.RedirectStandardError = true;
            // Reading stdout to the end before WaitForExit keeps sc from blocking on a full stdout
            // pipe; stderr is drained and dropped, and the exit code is not checked.
            using (var process = Process.Start(startInfo))
            {
                var output = process.StandardOutput.ReadToEnd();
                process.StandardError.ReadToEnd();
                process.WaitForExit();
                return capture ? output : null;
            }
        }
    }
}
