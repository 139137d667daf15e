/*
 * Stores per-server tag renaming settings in application configuration: each element is keyed by
 * its required serverIdAndComputer attribute, and the collection maps elements by that key with
 * add, remove and clear entries. The string pairs in TagNamesChangeSettings are binary-serialized
 * and kept as a Base64 string in the tagNamesChangeSettings attribute. Reading the typed property
 * therefore decodes and deserializes on each access, and writing it replaces the whole stored
 * string.
 */
using System;
using System.Configuration;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Collections.Generic;

using Ralvatix.Tools.HostFramework;

namespace Ralvatix.ObjectModel.OPCDAConnector.Settings
{
	public sealed class TagNamesChangeConfigurationElement : ConfigurationElementWithCachedProperties
	{
		[ConfigurationProperty("serverIdAndComputer", IsRequired=true)]
		public string ServerIdAndComputer
		{
			get
			{
				return (string)this["serverIdAndComputer"];
			}
			set
			{
				this["serverIdAndComputer"] = value;
			}
		}

		/// <summary>
		/// The getter decodes TagNamesChangeSettingsInternal on every call and returns a new array,
		/// so changes to an element of the returned array are kept only once the whole array is
		/// assigned back through the setter.
		/// </summary>
		public KeyValuePair<string, string> [] TagNamesChangeSettings
		{
			get
			{
                MemoryStream stream = new MemoryStream(Convert.FromBase64String(TagNamesChangeSettingsInternal));

				BinaryFormatter formatter = new BinaryFormatter();
				// The binder limits what the stream may contain to the pair array, the pair and
				// string types; any other type name makes deserialization throw.
				formatter.Binder = new TagNamesChangeSettingsBinder();

                return (KeyValuePair<string, string>[])formatter.Deserialize(stream);
			}
			set
			{
				MemoryStream stream = new MemoryStream();

				BinaryFormatter formatter = new BinaryFormatter();

				formatter.Serialize(stream, value); 

				TagNamesChangeSettingsInternal = System.Convert.ToBase64String(stream.ToArray());
			}
		}


		[ConfigurationProperty("tagNamesChangeSettings")]
		public string TagNamesChangeSettingsInternal
		{
			get
			{
				return (string)this["tagNamesChangeSettings"];
			}
			set
			{
				this["tagNamesChangeSettings"] = value;
			}
		}

		[ConfigurationProperty("isShowTagNamesChangeDialog")]
		public bool IsShowTagNamesChangeDialog
		{
			get
			{
				return (bool)this["isShowTagNamesChangeDialog"];
			}
			set
			{
				this["isShowTagNamesChangeDialog"] = value;
			}
		}

		[ConfigurationProperty("startConnector", DefaultValue=true)]
		public bool IsStartConnector
		{
			get
			{
				// Falls back to true when the attribute value is null, matching the declared
				// DefaultValue.
				if(this["startConnector"] == null)
				{
					return true;
				}
				return (bool)this["startConnector"];
			}
			set
			{
				this["startConnector"] = value;
			}
		}

		/// <summary>
		/// Restricts deserialization of the stored settings to the expected types only.
		/// </summary>
		private sealed class TagNamesChangeSettingsBinder : SerializationBinder
		{
			/// <summary>
			/// Resolves the type by its assembly-qualified name without throwing; a name that does
			/// not resolve gives null, which matches none of the three accepted types and so ends
			/// in the SerializationException.
			/// </summary>
			public override Type BindToType(string assemblyName, string typeName)
			{
				Type type = Type.GetType(typeName + ", " + assemblyName, false);

				if(type == typeof(KeyValuePair<string, string>[]) ||
					type == typeof(KeyValuePair<string, string>) ||
					type == typeof(string))
				{
					return type;
				}

				throw new SerializationException("Unexpected type in tag names change settings: " + typeName);
			}
		}
	}

	[ConfigurationCollection(typeof(TagNamesChangeConfigurationElement), CollectionType=ConfigurationElementCollectionType.AddRemoveClearMap)]
	public sealed class TagNamesChangeConfigurationElementCollection : 
		TypedConfigurationElementCollection<TagNamesChangeConfigurationElement>
	{
		public override ConfigurationElementCollectionType CollectionType
		{
			get
			{
				return ConfigurationElementCollectionType.AddRemoveClearMap;
			}
		}

		/// <summary>
		/// ServerIdAndComputer is the identity the map uses for its add and remove entries.
		/// </summary>
		protected override object GetElementKey(ConfigurationElement element)
		{
			return ((TagNamesChangeConfigurationElement)element).ServerIdAndComputer;
		}
	}
}
