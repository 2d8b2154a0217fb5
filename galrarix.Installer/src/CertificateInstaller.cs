/*
 * Adds the certificate loaded from a file to the given local-machine certificate store, showing
 * any failure in a message box before passing it on to the caller.
 */
using System;
using System.Security.Cryptography.X509Certificates;
using System.Windows.Forms;

namespace galrarix.Installer
{
    public class CertificateInstaller
    {
        public static void installCertificate(StoreName storeName, string certificateFilename)
        {
            X509Store store = null;
            try
            {
                //installs certificate in the given local machine store
                store = new X509Store(storeName, StoreLocation.LocalMachine);

                store.Open(OpenFlags.ReadWrite);
                // The certificate is read from certificateFilename, so a missing or unreadable
                // file throws into the catch below.
                X509Certificate2 certificate = new X509Certificate2(certificateFilename);
                store.Add(certificate);
                store.Close();
            }
            catch (Exception exc)
            {
                MessageBox.Show(exc.ToString());
                throw exc;
            }
            store.Close();

        }
    }
}
