/*
 * Holds the assembly-merge options as one shared object that is loaded from and saved to
 * ILMergeConfig.xml beside the entry assembly, and shows them in a property grid. The Instance
 * getter builds that object once under a lock: it deserializes the file if it exists, or creates
 * defaults and writes them out if the file is missing. Description and category attributes drive
 * the grid, and FileCorePath uses CustomFileNameEditor, which reads the property's FilterAttribute
 * to set the file dialog filter. AllowDuplicateType and DuplicateType are linked, so setting the
 * first rewrites the second.
 */
namespace GarteNex
{
	using System;
	using System.IO;
	using System.Reflection;
	using System.Xml.Serialization;
	using System.ComponentModel;
	using System.Drawing.Design;
	using System.Windows.Forms;
	using System.Windows.Forms.Design;

	public class FilterAttribute : Attribute
	{
		/// <summary>
		/// The filter uses the file dialog format of description and pattern joined by a pipe, as
		/// on FileCorePath.
		/// </summary>
		private string _filter;

		public FilterAttribute(string filter)
		{
			_filter = filter;
		}

		public string FilterString
		{
			get
			{
				return _filter;
			}
		}
	}

	public class CustomFileNameEditor : FileNameEditor
	{
		/// <summary>
		/// Holds the filter of the property being edited, from EditValue until the base class calls
		/// InitializeDialog.
		/// </summary>
		private string _filter;
		public override object EditValue(
			ITypeDescriptorContext context,
			IServiceProvider provider, object value)
		{
			// The filter is reset on each edit so that a property without FilterAttribute gets an
			// empty filter, not the one left by the last property. Only the first FilterAttribute
			// found is used.
			_filter = "";
			// determine the filter we want depending on the property we're editing
			foreach (Attribute a in context.PropertyDescriptor.Attributes)
			{
				if (a is FilterAttribute)
				{
					_filter = ((FilterAttribute) a).FilterString;
					break;
				}
			}
			// _filter is already set here because the base call is what opens the dialog and
			// reaches InitializeDialog.
			return base.EditValue(context, provider, value);
		}

		protected override void InitializeDialog(
			OpenFileDialog openFileDialog)
		{
			base.InitializeDialog (openFileDialog);
			openFileDialog.Filter = _filter;
		}
	}

	public class Settings
	{
		#region Singleton Stuff
		private static Settings instance;
		/// <summary>
		/// XmlSerializer needs this public parameterless constructor to create the object while
		/// deserializing.
		/// </summary>
		public Settings()
		{
		}

		/// <summary>
		/// Locks the whole lazy load so that two threads cannot both read the file or both write
		/// defaults.
		/// </summary>
		private static object lockFlag = new object();
		[XmlIgnore]
		public static Settings Instance
		{
			get
			{
				lock(lockFlag)
				{
					if (instance==null)
					{
						try 
						{ 
							using (FileStream fs = 
									   new FileStream(
										   Path.GetDirectoryName(
											   Assembly.GetEntryAssembly().Location)+"\\ILMergeConfig.xml",
										   FileMode.Open))
							{
								XmlSerializer xw = new XmlSerializer(typeof(Settings));
								instance= (Settings) xw.Deserialize(fs);
							}
						}
						catch (FileNotFoundException)
						{
							// instance is assigned before Save because Save writes the static
							// field, so the new defaults are what reach the file.
							instance= new Settings();
							instance.Save();
						}
						catch (Exception)
						{
							// instance stays null, so Instance returns null and the next read
							// tries to load the file again.
							instance=null;
						}
					}
				}
				return instance;
			}
			set
			{
				instance = value;
			}
		}
		/// <summary>
		/// Overwrites or creates the file and writes the shared instance, whichever object this
		/// method is called on.
		/// </summary>
		public void Save()
		{
			using (FileStream fs = new FileStream(
					   Path.GetDirectoryName(
						   Assembly.GetEntryAssembly().Location)+"\\ILMergeConfig.xml",
				   FileMode.Create))
			{
				XmlSerializer xw = new XmlSerializer(typeof(Settings));
				xw.Serialize(fs, instance);
			}
		}
		#endregion	  

		#region	 Properties
		/// <summary>
		/// DebugInfo defaults to true and TargetKind to SameAsPrimaryAssembly, and every other flag
		/// starts false.
		/// </summary>
		private bool _debugInfo = true;
		private string _duplicateType = "";
		private string _version = "";
		private string _fileCorePath = "";
		private string _ilMergePath = "";
		private TargetKindEnum _targetKind = TargetKindEnum.SameAsPrimaryAssembly;

		/// <summary>
		/// Hidden from the grid but still written to the XML file, since it is a public read-write
		/// property.
		/// </summary>
		[Browsable(false)]
		public string ILMergePath
		{
			get{return _ilMergePath;}
			set{_ilMergePath = value;}
		}
 
		[DescriptionAttribute(@"If true, then the 'transitive closure' of the input assemblies is computed and added to the list of input assemblies. ")]
		[CategoryAttribute("General")]
		public bool Closed
		{
			get{return _closed;}
			set{_closed = value;}
		}
		[DescriptionAttribute (@"If true, then the assembly level attributes of each input assembly are copied over into the target assembly.")]
		[CategoryAttribute("General")]
		public bool CopyAttributes 
		{
			get{return _copyAttributes;}
			set{_copyAttributes = value;}
		}
		[DescriptionAttribute (@"If true, then any .pdb files that are found for the input assemblies are preserved into a .pdb file for the target assembly.")]
		[CategoryAttribute("General")]
		public bool DebugInfo 
		{
			get{return _debugInfo;}
			set{_debugInfo = value;}
		}
		[DescriptionAttribute (@"When this is set before calling Merge, then the target assembly will be delay signed. This can be set only in conjunction with the /keyfile option.")]
		[CategoryAttribute("General")]
		public bool DelaySign 
		{
			get{return _delaySign;}
			set{_delaySign = value;}
		}
		[DescriptionAttribute(@"This controls whether types in assemblies other than the primary assembly have their visibility modified. ")]
		[CategoryAttribute("General")]
		public bool Internalize 
		{
			get{return _internalize ;}
			set{_internalize  = value;}
		}
		[DescriptionAttribute(@"If true, then log messages are written. It is used in conjunction with the LogFile property.")]
		[CategoryAttribute("General")]
		public bool ShouldLog 
		{
			get{return _log;}
			set{_log= value;}
		}

		[DescriptionAttribute(@"This controls whether the target assembly is created as a library, a console application or as a Windows application.")]
		[CategoryAttribute("General")]
		public TargetKindEnum TargetKind 
		{
			get{return _targetKind;}
			set{_targetKind= value;}
		}
 
		[DescriptionAttribute (@"If true, any wild cards in file names are expanded and all matching files will be used as input. ")]
		[CategoryAttribute("General")]
		public bool AllowWildCards 
		{
			get{return _allowWildCards;}
			set{_allowWildCards= value;}
		}
		[DescriptionAttribute("If true, then if an assembly's PeKind flag (this is the value of the field listed as .corflags in the Manifest) is zero it will be treated as if it was ILonly")]
		[CategoryAttribute("General")]
		public bool AllowZeroPeKind 
		{
			get{return _allowZeroPeKind;}
			set{_allowZeroPeKind= value;}
		}
		[DescriptionAttribute("It indicates whether external assembly references in the manifest of the target assembly will use public keys (false) or public key tokens (true).")]
		[CategoryAttribute("General")]
		public bool PublicKeyTokens 
		{
			get{return _publicKeyTokens; }
			set{_publicKeyTokens = value;}
		}
		[DescriptionAttribute("When this has a non-null value, then the target assembly will be given its value as the version number of the assembly. ")]
		[CategoryAttribute("General")]
		public string Version
		{
			get{return _version;}
			set{_version= value;}
		}
		public enum PlatformEnum 
		{
			NetFramework10,
			NetFramework11,
			NetFramework20
		}
		[DescriptionAttribute("Sets the .NET Framework for the target assembly to be the one specified by platform. ")]
		[CategoryAttribute("General")]
		public PlatformEnum TargetPlatform 
		{
			get{return _platform;}
			set{_platform = value;}
		}
		[DescriptionAttribute("Path to mscorlib.dll")]
		[CategoryAttribute("General")]
		[Editor(typeof(CustomFileNameEditor), typeof(System.Drawing.Design.UITypeEditor))]
		[Filter("Core file (mscorlib.dll)|mscorlib.dll")]
		public string FileCorePath
		{
			get{return _fileCorePath;}
			set{_fileCorePath = value;}
		}
		[DescriptionAttribute("")]
		[CategoryAttribute("Duplicate Type")]
		public bool AllowDuplicateType
		{
			get{return _allowDuplicateType;}
			set
			{
				// Example: setting this to true sets DuplicateType to "All types", and setting it
				// to false clears DuplicateType to "".
				if (value)
					_duplicateType = "All types";
				else
					_duplicateType = "";
				_allowDuplicateType = value;
			}
		}
		[DescriptionAttribute("")]
		[CategoryAttribute("Duplicate Type")]
		public string DuplicateType
		{
			get{return _duplicateType;}
			set
			{
				// Values are dropped while AllowDuplicateType is false. For example, with it
				// false, setting "X" leaves DuplicateType at "". With it true, "X" is kept until
				// AllowDuplicateType is set again.
				if (_allowDuplicateType)
					_duplicateType = value;
			}
		}
		#endregion

		#region Fields
		private bool _closed ;
		private bool _copyAttributes;
		private bool _delaySign ;
		private bool _internalize ;
		private bool _log ;
		private bool _allowWildCards ;
		private bool _allowZeroPeKind  ;
		private bool _allowDuplicateType ;
		private bool _publicKeyTokens ;
		private PlatformEnum _platform;

		/// <summary>
		/// Explicit values 0 to 3 fix the number stored for each target kind.
		/// </summary>
		public enum TargetKindEnum 
		{
			Dll = 0,
			Exe = 1,
			WinExe = 2,
			SameAsPrimaryAssembly = 3
		}

		#endregion
	}
}
