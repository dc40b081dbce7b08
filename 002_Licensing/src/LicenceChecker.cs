/*
 * Decides whether a named feature is licensed at a given access level by matching the name against
 * a list of licence blobs. The constructor starts a background task that fills the list with a
 * fixed set of built-in variants plus keys read from licensing libraries listed in the registry.
 * Each library is loaded in a sandboxed host, and its key is kept only if the signature verifies.
 * HasFeature blocks until that collection finishes or times out, then searches the list under a
 * shared lock and caches the first match for each name.
 */
using BELREREX.ExLicencing.Definitions;
using BELREREX.Licencing.Definitions;

using Microsoft.Win32;

using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace Licensing
{
    /// <summary>
    /// One instance owns the blob list, the per-name cache and the readiness flag, all guarded by a
    /// single lock object.
    /// </summary>
    [Export]
    class LicenceChecker : ITokenMatcher, IDisposable
    {
        private readonly object maccTrustedAfmgDlLsGuard;

        public LicenceChecker()
        {
            // Assigned before the task starts, because CollectTrustedDlls takes this lock.
            maccTrustedAfmgDlLsGuard = new object();
            Task.Factory.StartNew(CollectTrustedDlls);
        }

        private bool maccAlreadyDisposed = false;
        public void Dispose()
        {
            maccAlreadyDisposed = true;
        }

        private bool maccTrustedAfmgDlLsAreReady = false;
        private readonly List<LicenseBlob> maccTrustedAfmgDlLs = new List<LicenseBlob>();
        private readonly Dictionary<string, LicenseBlob> maccCachedTrustedAfmgDlLs = new Dictionary<string, LicenseBlob>();
        public bool HasFeature(string aFPropertyName, FeatureFlags aAccessParam)
        {
            WaitForTrustedDlls();

            lock (maccTrustedAfmgDlLsGuard)
            {
                // A cached blob is reused, but its state is read again on every call, so the
                // result follows the blob's current state.
                if (maccCachedTrustedAfmgDlLs.TryGetValue(aFPropertyName, out var dll))
                    return (dll.ReadStateValue()).HasFlag(aAccessParam);

                // Blobs are scanned in insertion order, so built-in variants are tried before
                // registry ones. A name with no match is not cached and is rescanned on every
                // call.
                foreach (var trustedafmg in maccTrustedAfmgDlLs)
                {
                    if (LicenceMatcher.VerifyKey(trustedafmg.Payload, aFPropertyName))
                    {
                        maccCachedTrustedAfmgDlLs.Add(aFPropertyName, trustedafmg);
                        // If aAccessParam is zero, Enum.HasFlag returns true for any matched blob.
                        return (trustedafmg.ReadStateValue()).HasFlag(aAccessParam);
                    }
                }
            }
            return false;
        }

        void WaitForTrustedDlls()
        {
            bool tacc;
            lock (maccTrustedAfmgDlLsGuard) tacc = maccTrustedAfmgDlLsAreReady;
            if (tacc)
                return;

            Cursor.Current = Cursors.WaitCursor;

            // Each pass sleeps 100 ms, and the loop breaks once counter drops below zero: 1001
            // passes, about 100 seconds at most.
            int counter = 1000;


            while (!tacc)
            {
                System.Threading.Thread.Sleep(100);
                lock (maccTrustedAfmgDlLsGuard) tacc = maccTrustedAfmgDlLsAreReady;
                counter--;
                if (counter < 0)
                    break; // ready without the trusted dlls
            }

            Application.UseWaitCursor = false;
        }

        private static LicenseBlob ReadAfmgDllAkKeyInformation(string sPath)
        {
            var LibraryClassGuard = new Object();

            SandboxedAssemblyHost libload = null;

            try
            {
                libload = new SandboxedAssemblyHost(sPath);


                IExtendedLicencingClient libraryclient =
                    (IExtendedLicencingClient)libload.GetInstances(new Type[] { typeof(IExtendedLicencingClient) }, LibraryClassGuard)
                        .First();

                libraryclient.InitLibrary();

                int out_FIRmakerSkNumber;
                string out_FIRmakerName;

                // A non-zero status from the library means failure, so that library contributes no
                // blob.
                if (libraryclient.GetLicenceInfo(out out_FIRmakerSkNumber, out out_FIRmakerName) != 0)
                    return null;

                byte[] out_licenceKey;

                if (libraryclient.GetLicenceKey(out out_licenceKey) != 0)
                    return null;



                var kia = new LicenseBlob(out_licenceKey);
                // Only blobs whose payload passes the signature check are trusted.
                if (!SignatureVerifier.VerifySignature(kia.Payload))
                    return null;

                return kia;

            }
            catch
            {
                // Any load, cast or call failure skips this library instead of stopping the
                // collection.
                return null;
            }
            finally
            {
                // Keeps the guard object passed to GetInstances reachable until the host is
                // disposed.
                GC.KeepAlive(LibraryClassGuard);

                if (libload != null)
                    libload.Dispose();
            }
        }

        private void CollectTrustedDlls()
        {
            if (maccTrustedAfmgDlLsAreReady)
                return;

            // The registry is read before the lock is taken, so HasFeature callers are not blocked
            // during the registry scan.
            var collectedafmclibs = GetRegisteredAfmcLibs();

            lock (maccTrustedAfmgDlLsGuard)
            {
                maccTrustedAfmgDlLs.Add(LicenseBlob.CreateVariant1());
                maccTrustedAfmgDlLs.Add(LicenseBlob.CreateVariant2());
                maccTrustedAfmgDlLs.Add(LicenseBlob.CreateVariant3());
                maccTrustedAfmgDlLs.Add(LicenseBlob.CreateVariant4());
                maccTrustedAfmgDlLs.Add(LicenseBlob.CreateVariant5());
                maccTrustedAfmgDlLs.Add(LicenseBlob.CreateVariant6());
                maccTrustedAfmgDlLs.Add(LicenseBlob.CreateVariant7());
                maccTrustedAfmgDlLs.Add(LicenseBlob.CreateVariant8());
                maccTrustedAfmgDlLs.Add(LicenseBlob.CreateVariant9());
                maccTrustedAfmgDlLs.Add(LicenseBlob.CreateVariant10());
                maccTrustedAfmgDlLs.Add(LicenseBlob.CreateVariant11());
            }

            foreach (var afmg in collectedafmclibs)
            {
                // Returning here leaves the ready flag false, so waiting callers keep polling
                // until the timeout.
                if (maccAlreadyDisposed)
                    return;

                var kia = ReadAfmgDllAkKeyInformation(afmg);
                if (kia != null)
                {
                    lock (maccTrustedAfmgDlLsGuard)
                    {
                        maccTrustedAfmgDlLs.Add(kia);
                    }
                }
            }

            lock (maccTrustedAfmgDlLsGuard)
            {
                // Set only after every library has been tried.
                maccTrustedAfmgDlLsAreReady = true;
            }
        }

        private static IEnumerable<string> GetRegisteredAfmcLibs()
        {
            List<RegistryKey> keysToSearchImplementationsAt = new List<RegistryKey>();
            keysToSearchImplementationsAt.Add(Registry.CurrentUser);
            keysToSearchImplementationsAt.Add(Registry.LocalMachine);
            // The sorted set drops duplicates, so a path registered in both hives is loaded only
            // once.
            SortedSet<string> paths = new SortedSet<string>();

            foreach (var rootKey in keysToSearchImplementationsAt)
            {
                try
                {
                    // A missing key makes OpenSubKey return null. The resulting exception is
                    // caught, and that hive is skipped.
                    var afmgKey = rootKey.OpenSubKey("Software").OpenSubKey("AFMG");
                    foreach (var vendorKeyName in afmgKey.GetSubKeyNames())
                    {
                        try
                        {
                            var vendorKey = afmgKey.OpenSubKey(vendorKeyName);
                            // A subkey that has the marker value but no library path throws here
                            // and is skipped on its own.
                            if (vendorKey.GetValue("FIRmaker") != null) paths.Add(vendorKey.GetValue("Licencing Dll").ToString());
                        }
                        catch
                        {
                        }
                    }
                }
                catch
                {
                }
            }
            return paths;
        }
    }
}
