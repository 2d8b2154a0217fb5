/*
 * Creates an object from a named type in an assembly file and returns it as IRemoteInterface.
 * Deriving from MarshalByRefObject lets the factory itself be used by reference across an
 * AppDomain boundary.
 */
using System;
using System.Reflection;
using System.Security.Policy;

namespace galrarix.Types.Scripting
{
	public class RemoteLoaderFactory : MarshalByRefObject
	{
		private const BindingFlags bfi = BindingFlags.Instance | BindingFlags.Public | BindingFlags.CreateInstance;

		public RemoteLoaderFactory()
		{
		}

		public IRemoteInterface Create(string assemblyFile, string typeName, object[] constructArgs)
		{
			// The bfi flags ask for a public instance constructor that matches constructArgs.
			// Unwrap turns the returned handle into the object, and the cast throws if the type
			// does not implement IRemoteInterface.
			return (IRemoteInterface)Activator.CreateInstanceFrom(assemblyFile, typeName,
																								false, bfi, null, constructArgs, null, null, null).Unwrap();
		}
	}
}
