// Stand-in for Mono.Android's Android.Content.Res (AssetManager, Configuration, Resources): no APK
// here. The APK's assets are the files shipped beside the program (AppContext.BaseDirectory, which
// holds the game's content/ folder, as the APK's assets folder did), and string resources are read
// from res/values*/strings.xml beside the program when present.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Android.Util;

namespace Android.Content.Res
{
	/// <summary>Lists and opens the app's assets: paths are relative to <see cref="RootDirectory"/>,
	/// e.g. List("content/json") or Open("content/version/build-number.txt").</summary>
	public sealed class AssetManager : Java.Lang.Object
	{
		internal static readonly AssetManager Instance = new AssetManager();

		static string _rootDirectory;

		AssetManager()
		{
		}

		/// <summary>The folder standing for the APK's assets; the program's own folder by default.</summary>
		public static string RootDirectory
		{
			get { return _rootDirectory ?? AppContext.BaseDirectory; }
			set { _rootDirectory = value; }
		}

		static string _FullPath(string path)
		{
			path = (path ?? "").Replace('\\', '/').Trim('/');
			return path.Length == 0 ? RootDirectory : Path.Combine(RootDirectory, path);
		}

		/// <summary>The names (not paths) of the files and folders in an asset folder; empty if there
		/// is no such folder, as on Android.</summary>
		public string[] List(string path)
		{
			var dir = _FullPath(path);
			if (!Directory.Exists(dir))
				return new string[0];
			return Directory.EnumerateFileSystemEntries(dir)
				.Select(Path.GetFileName)
				.OrderBy(n => n, StringComparer.Ordinal)
				.ToArray();
		}

		/// <summary>Opens an asset for reading; throws FileNotFoundException (Java's IOException) if absent.</summary>
		public Stream Open(string fileName)
		{
			return File.OpenRead(_FullPath(fileName));
		}
	}

	public class Configuration : Java.Lang.Object
	{
		public Configuration()
		{
		}

		public Configuration(Configuration o)
		{
			if (o != null)
				Locale = o.Locale;
		}

		public Java.Util.Locale Locale { get; set; }

		/// <summary>The device's configuration: its locale is the user's culture (en_US when none is set).</summary>
		internal static Configuration Device()
		{
			var culture = CultureInfo.CurrentUICulture;
			string language = culture.TwoLetterISOLanguageName;
			string country = "";
			if (string.IsNullOrEmpty(culture.Name) || language == "iv")
			{
				language = "en";
				country = "US";
			}
			else
			{
				int dash = culture.Name.LastIndexOf('-');
				if (dash > 0 && culture.Name.Length - dash == 3)
					country = culture.Name.Substring(dash + 1);
			}
			return new Configuration { Locale = new Java.Util.Locale(language, country) };
		}
	}

	/// <summary>
	/// The app's resources for one configuration. GetString(id) works like Android's: the id is found
	/// by name in the app's generated Resource designer class (its nested String class, located by
	/// reflection, or set with <see cref="DesignerType"/>), and the name is looked up in
	/// res/values-LANG-rCOUNTRY, res/values-LANG, then res/values strings.xml under
	/// <see cref="ResDirectory"/>. A name that no strings.xml defines is returned as it is.
	/// </summary>
	public class Resources : Java.Lang.Object
	{
		static Resources _system;
		static Type _designerType;
		static Dictionary<int, string> _stringNames;
		static readonly Dictionary<string, Dictionary<string, string>> _stringFiles = new Dictionary<string, Dictionary<string, string>>();
		static string _resDirectory;

		readonly Configuration _configuration;

		public Resources(AssetManager assets, DisplayMetrics metrics, Configuration config)
		{
			_configuration = config ?? Configuration.Device();
		}

		internal static Resources System
		{
			get { return _system ?? (_system = new Resources(AssetManager.Instance, null, Configuration.Device())); }
		}

		public virtual Configuration Configuration
		{
			get { return _configuration; }
		}

		/// <summary>The generated Resource class whose nested String class names the ids; found among the
		/// loaded assemblies when not set.</summary>
		public static Type DesignerType
		{
			get
			{
				return _designerType ?? (_designerType = _FindDesignerType());
			}
			set
			{
				lock (_stringFiles)
				{
					_designerType = value;
					_stringNames = null;
				}
			}
		}

		/// <summary>The folder holding values*/strings.xml; res/ beside the program by default.</summary>
		public static string ResDirectory
		{
			get { return _resDirectory ?? Path.Combine(AppContext.BaseDirectory, "res"); }
			set
			{
				lock (_stringFiles)
				{
					_resDirectory = value;
					_stringFiles.Clear();
				}
			}
		}

		public virtual string GetString(int id)
		{
			string name = GetResourceEntryName(id);
			var locale = _configuration.Locale;
			var folders = new List<string>();
			if (locale != null && locale.Language.Length != 0)
			{
				if (locale.Country.Length != 0)
					folders.Add("values-" + locale.Language + "-r" + locale.Country);
				folders.Add("values-" + locale.Language);
			}
			folders.Add("values");
			foreach (var folder in folders)
			{
				string value;
				if (_Strings(folder).TryGetValue(name, out value))
					return value;
			}
			return name;
		}

		/// <summary>The name of a string resource id ("app_name"); the id in decimal if the designer has none.</summary>
		public string GetResourceEntryName(int id)
		{
			lock (_stringFiles)
			{
				if (_stringNames == null)
				{
					var strings = DesignerType == null ? null : DesignerType.GetNestedType("String", BindingFlags.Public | BindingFlags.NonPublic);
					if (strings == null)
						return id.ToString(CultureInfo.InvariantCulture);
					_stringNames = new Dictionary<int, string>();
					foreach (var field in strings.GetFields(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static))
					{
						if (field.FieldType == typeof(int))
							_stringNames[(int)field.GetValue(null)] = field.Name;
					}
				}
				string name;
				return _stringNames.TryGetValue(id, out name) ? name : id.ToString(CultureInfo.InvariantCulture);
			}
		}

		static Dictionary<string, string> _Strings(string folder)
		{
			lock (_stringFiles)
			{
				Dictionary<string, string> strings;
				if (_stringFiles.TryGetValue(folder, out strings))
					return strings;
				strings = new Dictionary<string, string>();
				var file = Path.Combine(ResDirectory, folder, "strings.xml");
				if (File.Exists(file))
				{
					foreach (var element in XDocument.Load(file).Root.Elements("string"))
					{
						var name = (string)element.Attribute("name");
						if (name != null)
							strings[name] = _Unescape(element.Value);
					}
				}
				_stringFiles[folder] = strings;
				return strings;
			}
		}

		static string _Unescape(string value)
		{
			value = value.Trim();
			if (value.Length >= 2 && value[0] == '"' && value[value.Length - 1] == '"')
				value = value.Substring(1, value.Length - 2);
			return value.Replace("\\'", "'").Replace("\\\"", "\"").Replace("\\n", "\n");
		}

		/// <summary>The application's Resource designer: a class named Resource with a nested String
		/// class, generated by Xamarin.Android's build tasks.</summary>
		static Type _FindDesignerType()
		{
			foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies())
			{
				Type[] types;
				try
				{
					types = assembly.GetTypes();
				}
				catch (ReflectionTypeLoadException e)
				{
					types = e.Types.Where(t => t != null).ToArray();
				}
				foreach (var type in types)
				{
					if (type.Name != "Resource" || type.IsNested || type.GetNestedType("String") == null)
						continue;
					var generated = type.GetCustomAttribute<global::System.CodeDom.Compiler.GeneratedCodeAttribute>();
					if (generated != null && generated.Tool == "Xamarin.Android.Build.Tasks")
						return type;
				}
			}
			return null;
		}
	}
}
