/*
 * Declares bindings to one native library for generating an ID string, encrypting ID bytes into a
 * string, and checking an ID against its encrypted form within an interval.
 */
using System.Runtime.InteropServices;

namespace SOLLEVO.Authentication
{
    public class Authentication
    {
        private const string TargetDll = "SecureCertificateLib.dll";
        private const int Interval = 2000;

        [DllImport(TargetDll, CharSet = CharSet.Unicode)]
        [return: MarshalAs(UnmanagedType.BStr)]
        public static extern string GenerateID();

        [DllImport(TargetDll, CharSet = CharSet.Unicode)]
        [return: MarshalAs(UnmanagedType.BStr)]
        public static extern string Encrypt(byte[] id);

        [DllImport(TargetDll, CharSet = CharSet.Unicode)]
        public static extern bool CertificationAuthority(byte[] id, byte[] encrypted_id, int interval = Interval);
    }
}
