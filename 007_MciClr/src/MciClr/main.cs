/*
 * Wrappers holding raw pointers to sollevo.mci objects and releasing them through the dispose
 * pattern. Each release passes the pointer to a Module1 routine, then to Module1.delete, and then
 * clears the field, so later Dispose calls do nothing more.
 */
using System;
using System.Runtime.InteropServices;

namespace MciClr {
    public class ModuleReader : IDisposable {
        private unsafe sollevo.mci.ModuleReader *module = null;

        private unsafe void ReleaseModule() {
            if (this.module != null) {
                sollevo.mci.ModuleReader *ptr = this.module;
                // Module1.aft must run before Module1.delete on the same pointer.
                Module1.aft(ptr);
                Module1.delete(ptr, 4u);
                this.module = null;
            }
        }

        /// <summary>
        /// Releases only when flag is true; false leaves the pointers untouched.
        /// </summary>
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool flag) {
            if (flag) {
                ReleaseModule();
            }
        }

        public void Dispose() {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }

    public class ModuleLoader : IDisposable {
        private unsafe sollevo.mci.ModuleLoader *mci = null;
        private unsafe sollevo.mci.ModuleReader *module = null;

        private unsafe void ReleaseModules() {
            // The loader pointer is handled before the reader pointer, and each is checked and
            // cleared separately.
            sollevo.mci.ModuleLoader *ptr = this.mci;
            if (ptr != null) {
                Module1.afq(ptr);
                Module1.delete(ptr, 4u);
                this.mci = null;
            }
            
            sollevo.mci.ModuleReader *ptr2 = this.module;
            if (ptr2 != null) {
                Module1.aft(ptr2);
                Module1.delete(ptr2, 4u);
                this.module = null;
            }
        }

        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool flag) {
            if (flag) {
                ReleaseModules();
            }
        }

        public void Dispose() {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
