/*
 * Exposes the container's IFileService through a static property and resolves it lazily on the
 * first read of Current, so IoC.Publish must have run before then. PublicationOnly lets several
 * threads resolve at once and keeps the first result. It does not cache exceptions, so a resolve
 * that fails is tried again on the next read.
 */
using Autofac;
using System;
using System.Threading;

namespace Norrilin.Core.Services
{
    public class FileService
    {
        private static Lazy<IFileService> implementation = new Lazy<IFileService>(() => CreateImplementation(), LazyThreadSafetyMode.PublicationOnly);

        public static IFileService Current
        {
            get
            {
                var ret = implementation.Value;
                // Turns a null resolution into a NotImplementedException instead of handing null
                // to callers.
                if (ret == null)
                {
                    throw NotImplementedInReferenceAssembly();
                }
                return ret;
            }
        }

        static IFileService CreateImplementation()
        {
            return IoC.Container.Resolve<IFileService>();
        }

        internal static Exception NotImplementedInReferenceAssembly()
        {
            return new NotImplementedException("This functionality is not implemented in the portable version of this assembly");
        }
    }
}
