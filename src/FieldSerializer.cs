/*
 * Saves a Field by turning it into a FieldSerializing and writing that with BinaryFormatter to one
 * fixed file under Application.persistentDataPath. Loading reads the same file and builds a new
 * Field from the result. Reading goes through SaveGameBinder, which rejects any type outside a
 * short list of allowed types before it is created.
 */
using UnityEngine;
using System;
using System.Reflection;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;

public static class FieldSerializer
{
	/// <summary>
	/// Every save and load uses this one path, so each save replaces the one before it.
	/// </summary>
	public static string fileName = Application.persistentDataPath + "/autosave.sv";

	public static void SerField2File(Field field)
	{
		FieldSerializing fs = field.ToSerializing ();
		Stream stream = File.Create(fileName);
		BinaryFormatter formatter = new BinaryFormatter();
		formatter.Serialize(stream, fs);
		stream.Close();
	}
	public static Field SerFile2Field()
	{
		using Stream stream = File.OpenRead(fileName);
		BinaryFormatter formatter = new BinaryFormatter();
		// The binder must be set before Deserialize for its type check to apply.
		formatter.Binder = new SaveGameBinder();
		FieldSerializing fss = (FieldSerializing) formatter.Deserialize(stream);
		stream.Close ();
		return new Field (fss);
	}

	// Only lets the save file create the game's own types, primitives and generic collections.
	private sealed class SaveGameBinder : SerializationBinder
	{
		public override Type BindToType(string assemblyName, string typeName)
		{
			// A name that does not resolve gives null here and is rejected the same way as a
			// disallowed type.
			Type type = Type.GetType(typeName + ", " + assemblyName);
			if (type == null || !isAllowed(type))
				throw new SerializationException("Unexpected type in save file: " + typeName);
			return type;
		}

		private static bool isAllowed(Type type)
		{
			if (type.IsArray)
				return isAllowed(type.GetElementType());
			// Each generic argument is checked first, then the open definition, so List<int>
			// passes but a list of a disallowed type fails.
			if (type.IsGenericType)
			{
				foreach (Type argument in type.GetGenericArguments())
				{
					if (!isAllowed(argument))
						return false;
				}
				type = type.GetGenericTypeDefinition();
			}
			Assembly assembly = type.Assembly;
			if (assembly == typeof(FieldSerializing).Assembly)
				return true;
			if (assembly != typeof(object).Assembly)
				return false;
			// Core-library types pass only if they are primitives, enums, string, decimal or
			// generic collections; int[] passes through its element type.
			return type.IsPrimitive || type.IsEnum || type == typeof(string) || type == typeof(decimal)
				|| type.Namespace == "System.Collections.Generic";
		}
	}
}
