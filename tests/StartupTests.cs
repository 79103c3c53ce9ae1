using System;
using System.Collections.Concurrent;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using Xunit;

// Every test shares the one UI thread below, so they run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace startfChartMenu.Tests
{
	/// <summary>
	/// The one long-lived STA thread on which Main and the handlers that show a box run. Mono
	/// posts Application.Exit's quit to the process's first UI thread, so a second UI thread
	/// would never leave Application.Run.
	/// </summary>
	static class UiThread
	{
		static readonly BlockingCollection<Action> work = new BlockingCollection<Action>();

		/// <summary>
		/// The UI thread's context, taken while the last box was closed.
		/// </summary>
		public static SynchronizationContext Context;

		static UiThread()
		{
			Thread thread = new Thread(() => { foreach (Action action in work.GetConsumingEnumerable()) action(); });
			thread.SetApartmentState(ApartmentState.STA);
			thread.IsBackground = true;
			thread.Start();
		}

		public static Task Run(Action action)
		{
			TaskCompletionSource<bool> done = new TaskCompletionSource<bool>();
			work.Add(() =>
			{
				try
				{
					action();
					done.SetResult(true);
				}
				catch (Exception e)
				{
					done.SetException(e);
				}
			});
			return done.Task;
		}

		/// <summary>
		/// Waits for the message box that the UI thread shows, closes it and returns its caption.
		/// </summary>
		public static string CloseBox()
		{
			for (int i = 0; i < 400; i++)
			{
				Form box = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.IsHandleCreated);
				if (box != null)
				{
					string caption = null;
					box.Invoke((MethodInvoker)(() =>
					{
						Context = SynchronizationContext.Current;
						caption = box.Text;
						box.Close();
					}));
					return caption;
				}
				Thread.Sleep(50);
			}
			throw new TimeoutException("no message box was shown");
		}
	}

	public class StartupTests
	{
		internal static readonly Type Program = Type.GetType("startfChartMenu.Program, startfChartMenu");
		// Main reads its settings from the base directory joined as it is. Under the test host
		// that directory has no trailing separator, so the files go beside it, as Main looks.
		static readonly string dir = AppDomain.CurrentDomain.BaseDirectory;

		[Theory]
		[InlineData("language_en", "4 , NORMAL", true, 11f, "Flowchart Interpreter|Flowchart Code Editor|Python IDLE|Spyder IDE|Reset Spyder|Jupyter Notebook|WinPython Command Prompt|Python Interactive Shell|HTML Editor|Block Programming[Blockly Blocks,Blockly for C]|MySQL Database[Start MySQL Server,Stop MySQL Server,HeidiSQL Database Manager]|NClass UML Class Designer|Exit")]
		[InlineData("language_en", "6", true, 11f, "Flowchart Interpreter|Flowchart Code Editor|Python IDLE|Spyder IDE|Reset Spyder|Jupyter Notebook|WinPython Command Prompt|Python Interactive Shell|HTML Editor|Block Programming[Blockly Blocks,Blockly for C]|NClass UML Class Designer|Exit")]
		[InlineData("language_chs", "3", false, 11f, "流程图解释器|流程图代码编辑器|启动 Node-RED 服务器|打开 Node-RED 编辑器|Node.js 命令行|HTML 网页编辑器|积木程序设计[Blockly 积木程序 (JavaScript),C 语言积木程序]|NClass UML 类图|退出")]
		[InlineData(null, "7 , SMALL", false, 8f, "流程圖直譯器|流程圖程式碼編輯器|Python IDLE 編輯器|Thonny Python IDE|WinPython 命令提示字元|Python 互動式直譯器|HTML 網頁編輯器|積木程式設計[Blockly 積木程式,C 語言積木程式]|NClass UML 類別圖|結束")]
		[InlineData("language_en", "", true, 11f, "Flowchart Interpreter|Flowchart Code Editor|Blockly for C|NClass UML Class Designer|Exit")]
		public void MainBuildsTheMenuOfTheEditionInTheLanguage(string language, string edition, bool mysql, float size, string items)
		{
			string lang = dir + "LangSetting.ini";
			string mysqlDir = Path.Combine(dir, "MySQL");
			if (language == null)
			{
				File.Delete(lang);
			}
			else
			{
				File.WriteAllText(lang, "[Language]\n" + language + "\n");
			}
			File.WriteAllText(dir + "FlowProgramming_Edit.ini", "\n\n\n\n\n" + edition + "\n");
			if (mysql)
			{
				Directory.CreateDirectory(mysqlDir);
			}

			Task main = UiThread.Run(() =>
			{
				// zh-Hant leaves the UI culture alone, so each run starts from the neutral one.
				Thread.CurrentThread.CurrentUICulture = CultureInfo.InvariantCulture;
				Program.GetMethod("Main", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, null);
			});
			ToolStripItem exit = null;
			try
			{
				string caption = UiThread.CloseBox();
				FieldInfo iconField = Program.GetField("notifyIcon1", BindingFlags.NonPublic | BindingFlags.Static);
				NotifyIcon icon = (NotifyIcon)iconField.GetValue(null);
				for (int i = 0; i < 200 && !icon.Visible; i++)
				{
					Thread.Sleep(50);
				}
				ContextMenuStrip menu = icon.ContextMenuStrip;
				exit = menu.Items[menu.Items.Count - 1];

				Assert.True(icon.Visible);
				Assert.Equal(icon.Text, caption);
				Assert.Equal(Path.GetFileName(dir.TrimEnd(Path.DirectorySeparatorChar)), menu.Items[0].Text);
				Assert.IsType<ToolStripSeparator>(menu.Items[1]);
				Assert.Equal(size, menu.Font.Size);
				Assert.Equal(items, string.Join("|", menu.Items.Cast<ToolStripItem>().Skip(2).Select(Describe)));
			}
			finally
			{
				if (exit != null)
				{
					UiThread.Context.Post(_ => exit.PerformClick(), null);
				}
				Assert.True(main.Wait(20000), "the exit item did not end Main");
				if (mysql)
				{
					Directory.Delete(mysqlDir);
				}
			}
		}

		static string Describe(ToolStripItem item)
		{
			ToolStripMenuItem submenu = item as ToolStripMenuItem;
			if (submenu == null || submenu.DropDownItems.Count == 0)
			{
				return item.Text;
			}
			return item.Text + "[" + string.Join(",", submenu.DropDownItems.Cast<ToolStripItem>().Select(c => c.Text)) + "]";
		}
	}
}
