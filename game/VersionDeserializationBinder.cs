using System;
using System.Reflection;
using System.Runtime.Serialization;

/// <summary>
/// Binder for the profile's BinaryFormatter. A profile names the types it holds together with
/// the assembly of the build that wrote it, and that assembly's version (or name) changes from
/// build to build; a type the game's own assembly declares is therefore bound to the running
/// assembly, whatever assembly the file names. Other types (the core library's) are bound as
/// written.
/// </summary>
public sealed class VersionDeserializationBinder : SerializationBinder
{
	public override Type BindToType(string zAssemblyName, string zTypeName)
	{
		if (string.IsNullOrEmpty(zAssemblyName) || string.IsNullOrEmpty(zTypeName))
		{
			return null;
		}

		Assembly gameAssembly = typeof(VersionDeserializationBinder).Assembly;
		Type ownType = gameAssembly.GetType(zTypeName);
		if (ownType != null)
		{
			return ownType;
		}

		return Type.GetType(zTypeName + ", " + zAssemblyName);
	}
}
