namespace Ralvatix.ObjectModel.HistoricalService.Resources
{
	using System.Reflection;
	
	
	/// <summary>
	/// Resource wrapper. Each property looks up its key in the current resourceCulture.
	/// </summary>
	internal class Strings
	{
		
		private static global::System.Resources.ResourceManager resourceMan;
		private static global::System.Globalization.CultureInfo resourceCulture;
		
		[global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
		internal Strings()
		{
		}

		public static global::System.Resources.ResourceManager ResourceManager
		{
            get
			{
				// Created lazily with no lock. A race only creates an extra manager that holds the
				// same resources.
				if ((resourceMan == null))
				{
					resourceMan = new global::System.Resources.ResourceManager("Ralvatix.ObjectModel.HistoricalService.Resources.Strings", typeof(global::Ralvatix.ObjectModel.HistoricalService.Resources.Strings).Assembly);
				}
				return resourceMan;
			}
		}
		
		[global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
		public static global::System.Globalization.CultureInfo Culture
		{
			get
			{
				return resourceCulture;
			}
			// Setting this changes the culture used by every later lookup through this class. null
			// means the UI culture.
			set
			{
				resourceCulture = value;
			}
		}

        public static string HistorySettingsGroupNotFound
        {
            get
            {
                return ResourceManager.GetString("HistorySettingsGroupNotFound", resourceCulture);
            }
        }

        public static string CannotOpenOrCreateFiles
        {
            get
            {
                return ResourceManager.GetString("CannotOpenOrCreateFiles", resourceCulture);
            }
        }

        public static string TrendItemNotFound
        {
            get
            {
                return ResourceManager.GetString("TrendItemNotFound", resourceCulture);
            }
        }

        public static string CompilationException
        {
            get
            {
                return ResourceManager.GetString("CompilationException", resourceCulture);
            }
        }

        public static string ParameterCountMismatch
        {
            get
            {
                return ResourceManager.GetString("ParameterCountMismatch", resourceCulture);
            }
        }

        public static string ExecutionException
        {
            get
            {
                return ResourceManager.GetString("ExecutionException", resourceCulture);
            }
        }

        public static string IOconnectionNotReady
        {
            get
            {
                return ResourceManager.GetString("IOconnectionNotReady", resourceCulture);
            }
        }

        public static string ObjectBindingEmpty
        {
            get
            {
                return ResourceManager.GetString("ObjectBindingEmpty", resourceCulture);
            }
        }

        public static string ClassAttributeNameIsEmpty
        {
            get
            {
                return ResourceManager.GetString("ClassAttributeNameIsEmpty", resourceCulture);
            }
        }

        public static string ObjectClassNotRegistered
        {
            get
            {
                return ResourceManager.GetString("ObjectClassNotRegistered", resourceCulture);
            }
        }

        public static string TagObjectIsNull
        {
            get
            {
                return ResourceManager.GetString("TagObjectIsNull", resourceCulture);
            }
        }

        public static string TagObjectIsDestroyed
        {
            get
            {
                return ResourceManager.GetString("TagObjectIsDestroyed", resourceCulture);
            }
        }

        public static string IOconnectionError
        {
            get
            {
                return ResourceManager.GetString("IOconnectionError", resourceCulture);
            }
        }

        public static string AttributeException
        {
            get
            {
                return ResourceManager.GetString("AttributeException", resourceCulture);
            }
        }

        /// <summary>
        /// Name used for the group created on demand by GetDefaultSettingsGroup.
        /// </summary>
        public static string DefaultSettingsGroup
        {
            get
            {
                return ResourceManager.GetString("DefaultSettingsGroup", resourceCulture);
            }
        }

        public static string AspectWithLayoutException
        {
            get
            {
                return ResourceManager.GetString("AspectWithLayoutException", resourceCulture);
            }
        }

        public static string HistoryObjectException
        {
            get
            {
                return ResourceManager.GetString("HistoryObjectException", resourceCulture);
            }
        }

        public static string ArgumentNull
        {
            get
            {
                return ResourceManager.GetString("ArgumentNull", resourceCulture);
            }
        }

        public static string AttributeExceptions
        {
            get
            {
                return ResourceManager.GetString("AttributeExceptions", resourceCulture);
            }
        }

        public static string AttributeNameIsNull
        {
            get
            {
                return ResourceManager.GetString("AttributeNameIsNull", resourceCulture);
            }
        }

        public static string ObjectCustomSyncReaderNotFound
        {
            get
            {
                return ResourceManager.GetString("ObjectCustomSyncReaderNotFound", resourceCulture);
            }
        }

        public static string LongBooleanConversionError
        {
            get
            {
                return ResourceManager.GetString("LongBooleanConversionError", resourceCulture);
            }
        }

        public static string NodeNotFound
        {
            get
            {
                return ResourceManager.GetString("NodeNotFound", resourceCulture);
            }
        }

        /// <summary>
        /// Also the value of HistoricalManager.Name, which appears in FullName and in the status
        /// timer's name.
        /// </summary>
        public static string HistoricalManager
        {
            get
            {
                return ResourceManager.GetString("HistoricalManager", resourceCulture);
            }
        }
    }
}
