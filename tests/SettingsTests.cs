/*
 * Exercises the Settings singleton against its config file. Each test starts with no cached
 * instance and no file, then checks defaults on first start, saving and reloading, an unparseable
 * file, the DuplicateType rule and MainForm saving on close.
 */
namespace GarteNex.Tests
{
	using System.IO;
	using System.Reflection;
	using System.Windows.Forms;
	using Xunit;

	/// <summary>
	/// Settings is a singleton backed by one file, so every test that touches it stays in this
	/// class and none runs in parallel with another.
	/// </summary>
	public class SettingsTests
	{
		private static readonly string ConfigFile = Path.Combine(
			Path.GetDirectoryName(Assembly.GetEntryAssembly().Location), "ILMergeConfig.xml");

		/// <summary>
		/// xUnit builds a new instance for each test, so this runs before every test and stops
		/// tests from seeing each other's file or cached object.
		/// </summary>
		public SettingsTests()
		{
			Settings.Instance = null;
			File.Delete(ConfigFile);
		}

		/// <summary>
		/// Dropping the cached instance makes the next read load the file again, so asserts see
		/// saved values rather than the object in memory.
		/// </summary>
		private static Settings Reload()
		{
			Settings.Instance = null;
			return Settings.Instance;
		}

		[Fact]
		public void FirstStartWritesDefaults()
		{
			Settings settings = Settings.Instance;

			Assert.True(settings.DebugInfo);
			Assert.Equal(Settings.TargetKindEnum.SameAsPrimaryAssembly, settings.TargetKind);
			Assert.True(File.Exists(ConfigFile));
		}

		[Fact]
		public void SavedSettingsAreReadBack()
		{
			Settings settings = Settings.Instance;
			settings.Closed = true;
			settings.DebugInfo = false;
			settings.TargetKind = Settings.TargetKindEnum.WinExe;
			settings.TargetPlatform = Settings.PlatformEnum.NetFramework20;
			settings.FileCorePath = "/opt/mscorlib.dll";
			settings.ILMergePath = "/opt/ILMerge.exe";
			settings.Save();

			Settings loaded = Reload();

			Assert.NotSame(settings, loaded);
			Assert.True(loaded.Closed);
			Assert.False(loaded.DebugInfo);
			Assert.Equal(Settings.TargetKindEnum.WinExe, loaded.TargetKind);
			Assert.Equal(Settings.PlatformEnum.NetFramework20, loaded.TargetPlatform);
			Assert.Equal("/opt/mscorlib.dll", loaded.FileCorePath);
			Assert.Equal("/opt/ILMerge.exe", loaded.ILMergePath);
		}

		[Fact]
		public void FileThatDoesNotParseGivesNullUntilMended()
		{
			// An unclosed root element, which cannot parse.
			File.WriteAllText(ConfigFile, "<Settings>");

			Assert.Null(Settings.Instance);
			using (MainForm form = new MainForm())
			{
				form.Show();
				Assert.Null(((PropertyGrid) form.Controls[0]).SelectedObject);
				// Instance is null, so closing saves nothing and the broken file stays as written.
				form.Close();
			}
			Assert.Equal("<Settings>", File.ReadAllText(ConfigFile));

			// A null result is not cached: once the file parses, the next read loads it.
			File.WriteAllText(ConfigFile, "<Settings><Version>2.0</Version></Settings>");
			Assert.Equal("2.0", Settings.Instance.Version);
		}

		[Fact]
		public void DuplicateTypeFollowsAllowDuplicateType()
		{
			Settings settings = Settings.Instance;
			settings.DuplicateType = "Ignored";
			// While AllowDuplicateType is false, the value set is dropped and reads back empty.
			Assert.Equal("", settings.DuplicateType);

			settings.AllowDuplicateType = true;
			Assert.Equal("All types", settings.DuplicateType);
			settings.DuplicateType = "MyType";
			settings.Save();
			Assert.Equal("MyType", Reload().DuplicateType);

			// Instance here is the reloaded object, not settings.
			Settings.Instance.AllowDuplicateType = false;
			Assert.Equal("", Settings.Instance.DuplicateType);
		}

		[Fact]
		public void StartWindowShowsAndSavesSettings()
		{
			using (MainForm form = new MainForm())
			{
				form.Show();
				PropertyGrid grid = (PropertyGrid) form.Controls[0];
				Assert.Same(Settings.Instance, grid.SelectedObject);
				Settings.Instance.Version = "1.2.3.4";
				// Closing runs OnFormClosed, which saves Instance, so the reloaded Version comes
				// from the file.
				form.Close();
			}

			Assert.Equal("1.2.3.4", Reload().Version);
		}
	}
}
