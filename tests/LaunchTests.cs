using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using Xunit;

namespace startfChartMenu.Tests
{
	/// <summary>
	/// Runs the menu's handlers against a toolkit that stubs/make-kit lays out in a temporary
	/// folder, and reads what the stand-ins were started with from the launch log.
	/// </summary>
	public class LaunchTests : IDisposable
	{
		static readonly Type Program = StartupTests.Program;
		static readonly string stubs = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../../stubs"));
		const string caption = "流程程式設計工具選單";

		// The folder's name holds a space, so a path in a started program's arguments must stay
		// one argument.
		readonly string kit = Path.Combine(Path.GetTempPath(), "my " + Path.GetRandomFileName());
		readonly string log;
		readonly string path = Environment.GetEnvironmentVariable("PATH");
		readonly string home = Environment.GetEnvironmentVariable("HOME");
		readonly string homePath = Environment.GetEnvironmentVariable("HOMEPATH");
		readonly string cwd = Directory.GetCurrentDirectory();

		public LaunchTests()
		{
			Directory.CreateDirectory(kit);
			Shell(stubs + "/make-kit", kit);
			log = kit + "/launch.log";
			Environment.SetEnvironmentVariable("LAUNCH_LOG", log);
			// At the end of PATH: the flow server item prepends its folder with Windows' separator.
			Environment.SetEnvironmentVariable("PATH", path + ":" + stubs + "/bin");
			Program.GetField("_AppStartPath", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, kit + "/");
		}

		public void Dispose()
		{
			Environment.SetEnvironmentVariable("LAUNCH_LOG", null);
			Environment.SetEnvironmentVariable("PATH", path);
			Environment.SetEnvironmentVariable("HOME", home);
			Environment.SetEnvironmentVariable("HOMEPATH", homePath);
			Directory.SetCurrentDirectory(cwd);
			Shell("rm", "-rf", kit);
		}

		static void Shell(string program, params string[] args)
		{
			ProcessStartInfo start = new ProcessStartInfo(program, string.Join(" ", args.Select(a => "'" + a + "'")));
			start.UseShellExecute = false;
			Process.Start(start).WaitForExit();
		}

		static MethodInfo Handler(string name)
		{
			return Program.GetMethod(name, BindingFlags.NonPublic | BindingFlags.Static);
		}

		string[] Lines()
		{
			return File.Exists(log) ? File.ReadAllLines(log) : new string[0];
		}

		/// <summary>
		/// Clicks an item's handler as the menu does and returns the line that the started
		/// stand-in writes.
		/// </summary>
		string Launch(string handler)
		{
			int before = Lines().Length;
			Handler(handler).Invoke(null, new object[] { null, EventArgs.Empty });
			for (int i = 0; i < 200 && Lines().Length == before; i++)
			{
				Thread.Sleep(50);
			}
			return Assert.Single(Lines().Skip(before));
		}

		/// <summary>
		/// Clicks a handler that ends in the error box, on the UI thread, and returns the box's
		/// caption; nothing may have been started.
		/// </summary>
		string Fail(string handler)
		{
			int before = Lines().Length;
			Task click = UiThread.Run(() =>
			{
				Thread.CurrentThread.CurrentUICulture = CultureInfo.InvariantCulture;
				Handler(handler).Invoke(null, new object[] { null, EventArgs.Empty });
			});
			string shown = UiThread.CloseBox();
			Assert.True(click.Wait(10000));
			Assert.Equal(before, Lines().Length);
			return shown;
		}

		[Fact]
		public void ToolkitProgramsStartFromTheKit()
		{
			Assert.Equal(kit + "//RunfChart.exe  | cwd=" + kit + " | HOME=" + home, Launch("mnuItem_fchart_Click"));
			Assert.Equal(kit + "//ESP8266Toolkit/NodeMCU-PyFlasher.exe  | cwd=" + kit + "/ESP8266Toolkit | HOME=" + home, Launch("mnuItem_esp_flasher_Click"));
			Assert.Equal(kit + "//NClass/NClass.bat  | cwd=" + kit + "/NClass | HOME=" + home, Launch("mnuItem_nclass_Click"));

			File.Delete(kit + "/fChartCodeEditor.exe");
			Assert.Equal(caption, Fail("mnuItem_fchartcode_Click"));
		}

		[Fact]
		public void PagesOpenInTheFirstBrowserFound()
		{
			// Set by an English start.
			Program.GetField("cultureUI_lang").SetValue(null, "en");
			string page = " 'file://" + kit + "/\\Blockly\\index_en.html' | cwd=" + kit + " | HOME=" + home;
			Assert.Equal(stubs + "/bin/chrome.exe" + page, Launch("mnuItem_blockly_Click"));

			Directory.CreateDirectory(kit + "/edge");
			File.Copy(stubs + "/launched", kit + "/edge/msedge.exe");
			Environment.SetEnvironmentVariable("PATH", kit + "/edge");
			Assert.Equal(kit + "/edge/msedge.exe" + page, Launch("mnuItem_blockly_Click"));

			Environment.SetEnvironmentVariable("PATH", kit + "/NodeJS/App");
			Assert.Equal(caption, Fail("mnuItem_blockly_Click"));
		}

		[Fact]
		public void FlowServerStartsInItsDataFolder()
		{
			string data = kit + "/NodeJS/Data";
			Assert.Equal(kit + "//NodeJS/Data/node-red.cmd  | cwd=" + data + " | HOME=" + kit + "/\\NodeJS\\Data\\", Launch("mnuItem_nodered_Click"));

			Launch("mnuItem_nodered_Click");
			string entry = kit + "/\\NodeJS\\App\\";
			string now = Environment.GetEnvironmentVariable("PATH");
			Assert.Equal(now.IndexOf(entry), now.LastIndexOf(entry));
			Assert.StartsWith(entry + ";", now);
		}

		[Fact]
		public void Edition7StartsThonnyAndThePlainInterpreter()
		{
			FieldInfo menuType = Program.GetField("menuType");
			menuType.SetValue(null, "7");
			Assert.Equal(stubs + "/bin/cscript //B //Nologo '" + kit + "/\\WinPython\\scripts\\thonny.vbs' | cwd=" + kit + "/WinPython/scripts | HOME=" + home, Launch("mnuItem_jupyter_Click"));
			File.Delete(kit + "/WinPython/scripts/thonny.vbs");
			Assert.Equal(kit + "//WinPython/scripts/thonny.bat  | cwd=" + kit + " | HOME=" + home, Launch("mnuItem_jupyter_Click"));
			Assert.Equal(kit + "//WinPython/WinPython Interpreter.exe  | cwd=" + kit + " | HOME=" + home, Launch("mnuItem_repl_Click"));

			menuType.SetValue(null, "4");
			Assert.Equal(kit + "//WinPython/scripts/ipython_console.bat  | cwd=" + kit + " | HOME=" + home, Launch("mnuItem_repl_Click"));
		}
	}
}
