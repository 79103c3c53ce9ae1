/*
 * A tray-icon launcher for a folder of bundled tools. Main reads the UI language from
 * LangSetting.ini and a menu type and menu size from FlowProgramming_Edit.ini. It then builds a
 * ContextMenuStrip whose items depend on that menu type and on which subfolders sit next to the
 * executable. It refuses to start when the same executable is already running, and otherwise runs
 * a message loop with no form. Each click handler points the current directory at the app folder
 * (or a tool's folder) and starts a bundled program, or opens a localized HTML page with the
 * chrome executable and then msedge as a fallback, showing an error box if starting fails. The
 * handlers read _AppStartPath, cultureUI_lang and menuType, so Main must set all three before the
 * message loop runs.
 */
using System;
using System.Globalization;
using System.Threading;
using System.Windows.Forms;
using System.IO;
using System.Diagnostics;
using System.Reflection;

using System.Drawing;

namespace startfChartMenu
{
	static class Program
	{
		/// <summary>
		/// App domain base directory, set once at the start of Main; every path below is built by
		/// appending to it, and Main trims its trailing separator only where it needs the folder
		/// name.
		/// </summary>
		static string _AppStartPath;
		
		/// <summary>
		/// The one tray icon, kept static so that Main can configure it and MyClickHandler can open
		/// its menu.
		/// </summary>
		static NotifyIcon notifyIcon1;

		/// <summary>
		/// Menu variant from the config file, compared as a string ("0" to "7"); besides shaping
		/// the menu in Main, it is read again at click time by mnuItem_jupyter_Click and
		/// mnuItem_repl_Click.
		/// </summary>
		public static string menuType = "";

		/// <summary>
		/// Culture name used for resource lookup and as the page suffix in the HTML handlers, so
		/// "zh-Hans" makes them open index_zh-Hans.html.
		/// </summary>
		public static string cultureUI_lang = "zh-Hant";

		/// <summary>
		/// Executable names handed to Process.Start; the page handlers try chrome first and use
		/// msedge only when starting chrome throws.
		/// </summary>
		public static string chrome = "chrome.exe";
		public static string msedge = "msedge.exe";

		/// <summary>
		/// 應用程式的主要進入點。
		/// </summary>
		[STAThread]
		static void Main()
		{
			_AppStartPath = System.AppDomain.CurrentDomain.BaseDirectory;

			// A missing file throws here, and so does a file with fewer than two lines, because
			// text is then null and Contains throws; either way the catch falls back to zh-Hant.
			try
			{
				StreamReader langreader = new StreamReader(_AppStartPath + "LangSetting.ini");
				string text;

				// The first line is discarded; only the second line decides the language.
				langreader.ReadLine();
				text = langreader.ReadLine();
				langreader.Close();

				// This is a substring match, so a line such as "lang=language_chs" yields zh-Hans,
				// and any line holding neither marker yields "en".
				if (text.Contains("language_cht"))
				{
					cultureUI_lang = "zh-Hant";
				}
				else if (text.Contains("language_chs"))
				{
					cultureUI_lang = "zh-Hans";
				}
				else
				{
					cultureUI_lang = "en";
				}

			}
			catch
			{
				cultureUI_lang = "zh-Hant";
			}

			// For zh-Hant the thread keeps the UI culture it started with, so resource lookups
			// follow that culture. Any other choice switches the culture here, before any
			// Properties.Resources string is read below.
			if (!cultureUI_lang.Equals("zh-Hant"))
			{
				Thread.CurrentThread.CurrentUICulture = new CultureInfo(cultureUI_lang);
			}

			// The size stays NORMAL when the menu line holds only a type with no comma.
			string menuUIsize = "NORMAL";

			// Unlike the language file, this read is not guarded. A missing file throws out of
			// Main, and so does a file with fewer than six lines, because ReadLine then returns
			// null and Trim throws.
			StreamReader reader = new StreamReader(_AppStartPath + "FlowProgramming_Edit.ini");
			// Lines one to five are skipped so that the sixth line, which holds the menu type, is
			// read next.
			for (int i = 1; i <= 5; i++)
			{
				reader.ReadLine();
			}

			menuType = reader.ReadLine();
			menuType = menuType.Trim();
			// For example, "4 , LARGE" gives menuType "4" and size "LARGE", while a plain "3"
			// gives menuType "3" and keeps NORMAL; any fields after the second comma-separated one
			// are ignored.
			if (menuType.IndexOf(",") != -1)
			{       //讀到新的格式  (0 , SMALL)	
				string[] menuTypeArray = menuType.Split(',');
				menuType = menuTypeArray[0].Trim();
				menuUIsize = menuTypeArray[1].Trim();
			}
			reader.Close();

			// An empty sixth line is treated as menu type "0".
			if (menuType == "") menuType = "0";

			// Both calls come before the NotifyIcon and menu controls are created;
			// SetCompatibleTextRenderingDefault must be called before the first window is created.
			Application.EnableVisualStyles();
			Application.SetCompatibleTextRenderingDefault(false);

			notifyIcon1 = new NotifyIcon();

			ContextMenuStrip menu = new ContextMenuStrip();

			// The menu font is 8, 14 or 11 points for SMALL, LARGE or anything else. The bold
			// title is one point larger in every case (9, 15 or 12).
			float titleSize = 9f;
			if (menuUIsize == "SMALL")
			{
				menu.Font = new Font("Segoe UI", 8);
				titleSize = 9f;
			}
			else if (menuUIsize == "LARGE")
			{
				menu.Font = new Font("Segoe UI", 14);
				titleSize = 15f;
			}
			else
			{
				menu.Font = new Font("Segoe UI", 11);
				titleSize = 12f;
			}

			// The trailing separator is trimmed so that GetFileName returns the last folder name
			// rather than an empty string; for example, "C:\apps\Demo\" gives "Demo".
			string CurrentPath = _AppStartPath.TrimEnd(Path.DirectorySeparatorChar);
			string upperFolderName = Path.GetFileName(CurrentPath);

			// The non-clickable title shows the name of the folder the launcher runs from.
			ToolStripLabel titleLabel = new ToolStripLabel(upperFolderName);
			titleLabel.Font = new Font("Segoe UI", titleSize, FontStyle.Bold);
			menu.Items.Add(titleLabel);

			menu.Items.Add(new ToolStripSeparator());

			ToolStripMenuItem mnuItem_fchart = new ToolStripMenuItem();
			mnuItem_fchart.Text = Properties.Resources.mnuItem_fchartText;
			mnuItem_fchart.Click += new System.EventHandler(mnuItem_fchart_Click);
			menu.Items.Add(mnuItem_fchart);

			ToolStripMenuItem mnuItem_fchartcode = new ToolStripMenuItem();
			mnuItem_fchartcode.Text = Properties.Resources.mnuItem_fchartcodeText;
			mnuItem_fchartcode.Click += new System.EventHandler(mnuItem_fchartcode_Click);
			menu.Items.Add(mnuItem_fchartcode);

			// Optional items depend on folders that exist at startup; the check runs once, so a
			// folder created later only appears after a restart.
			if (System.IO.Directory.Exists(_AppStartPath + "\\MyMind"))
			{
				ToolStripMenuItem mnuItem_mymind = new ToolStripMenuItem();
				mnuItem_mymind.Text = Properties.Resources.mnuItem_mymindText;
				mnuItem_mymind.Click += new System.EventHandler(mnuItem_mymind_Click);
				menu.Items.Add(mnuItem_mymind);
			}

			// Types 2, 4, 5, 6 and 7 share the idle, cli, repl and html items. Types 4 and 6 also
			// get spyder and resetspyder, and the jupyter item appears for 4, 6 and 7 only.
			if (menuType == "2" || menuType == "4" || menuType=="5" || menuType=="6" || menuType=="7")
			{
				ToolStripMenuItem mnuItem_idle = new ToolStripMenuItem();
				mnuItem_idle.Text = Properties.Resources.mnuItem_idleText;
				mnuItem_idle.Click += new System.EventHandler(mnuItem_idle_Click);
				menu.Items.Add(mnuItem_idle);
					
				if (menuType == "4" || menuType=="6")
				{
					ToolStripMenuItem mnuItem_spyder = new ToolStripMenuItem();
					mnuItem_spyder.Text = Properties.Resources.mnuItem_spyderText;
					mnuItem_spyder.Click += new System.EventHandler(mnuItem_spyder_Click);
					menu.Items.Add(mnuItem_spyder);

					ToolStripMenuItem mnuItem_resetspyder = new ToolStripMenuItem();
					mnuItem_resetspyder.Text = Properties.Resources.mnuItem_resetspyderText;
					mnuItem_resetspyder.Click += new System.EventHandler(mnuItem_resetspyder_Click);
					menu.Items.Add(mnuItem_resetspyder);
				}

				if (menuType != "2" && menuType != "5")
				{
					ToolStripMenuItem mnuItem_jupyter = new ToolStripMenuItem();

					// Type 7 reuses the jupyter item with fixed text; mnuItem_jupyter_Click checks
					// menuType again to decide what to start.
					if (menuType == "7")
					{
						mnuItem_jupyter.Text = "Thonny Python IDE";
					}
					else
					{
						mnuItem_jupyter.Text = Properties.Resources.mnuItem_jupyterText;
					}

					mnuItem_jupyter.Click += new System.EventHandler(mnuItem_jupyter_Click);
					menu.Items.Add(mnuItem_jupyter);
				}

				ToolStripMenuItem mnuItem_cli = new ToolStripMenuItem();
				mnuItem_cli.Text = Properties.Resources.mnuItem_cliText;
				mnuItem_cli.Click += new System.EventHandler(mnuItem_cli_Click);
				menu.Items.Add(mnuItem_cli);

				ToolStripMenuItem mnuItem_repl = new ToolStripMenuItem();
				mnuItem_repl.Text = Properties.Resources.mnuItem_replText;
				mnuItem_repl.Click += new System.EventHandler(mnuItem_repl_Click);
				menu.Items.Add(mnuItem_repl);

				ToolStripMenuItem mnuItem_html = new ToolStripMenuItem();
				mnuItem_html.Text = Properties.Resources.mnuItem_htmlText;
				mnuItem_html.Click += new System.EventHandler(mnuItem_html_Click);
				menu.Items.Add(mnuItem_html);				
			}

			// Type 3 gets its own group, including a separate html item that is wired to the same
			// handler as the one above.
			if (menuType == "3")
			{
				ToolStripMenuItem mnuItem_nodered = new ToolStripMenuItem();
				mnuItem_nodered.Text = Properties.Resources.mnuItem_noderedText;
				mnuItem_nodered.Click += new System.EventHandler(mnuItem_nodered_Click);
				menu.Items.Add(mnuItem_nodered);

				ToolStripMenuItem mnuItem_startnodered = new ToolStripMenuItem();
				mnuItem_startnodered.Text = Properties.Resources.mnuItem_startnoderedText;
				mnuItem_startnodered.Click += new System.EventHandler(mnuItem_startnodered_Click);
				menu.Items.Add(mnuItem_startnodered);

				ToolStripMenuItem mnuItem_nodecli = new ToolStripMenuItem();
				mnuItem_nodecli.Text = Properties.Resources.mnuItem_nodecliText;
				mnuItem_nodecli.Click += new System.EventHandler(mnuItem_nodecli_Click);
				menu.Items.Add(mnuItem_nodecli);
				
				ToolStripMenuItem mnuItem_html = new ToolStripMenuItem();
				mnuItem_html.Text = Properties.Resources.mnuItem_htmlText;
				mnuItem_html.Click += new System.EventHandler(mnuItem_html_Click);
				menu.Items.Add(mnuItem_html);				
			}

			// Types 0 and 1 get the cake item at the top level. Every other value, including an
			// unlisted one such as "9", gets a submenu holding blockly (or blockly2 for type 3)
			// plus cake, so "9" ends up with that submenu but no type-specific group.
			if (menuType == "0" || menuType == "1")
			{
				ToolStripMenuItem mnuItem_cake = new ToolStripMenuItem();
				mnuItem_cake.Text = Properties.Resources.mnuItem_cakeText;
				mnuItem_cake.Click += new System.EventHandler(mnuItem_cake_Click);
				menu.Items.Add(mnuItem_cake);
			}
			else
			{
				ToolStripMenuItem mnuItem_mainBlocklyTitle = new ToolStripMenuItem();
				mnuItem_mainBlocklyTitle.Text = Properties.Resources.submenu_blockly;
				menu.Items.Add(mnuItem_mainBlocklyTitle);

				if (menuType == "3")
				{
					ToolStripMenuItem mnuItem_blockly2 = new ToolStripMenuItem();
					mnuItem_blockly2.Text = Properties.Resources.mnuItem_blockly2Text;
					mnuItem_blockly2.Click += new System.EventHandler(mnuItem_blockly2_Click);
					mnuItem_mainBlocklyTitle.DropDownItems.Add(mnuItem_blockly2);
				}
				else
				{
					ToolStripMenuItem mnuItem_blockly = new ToolStripMenuItem();
					mnuItem_blockly.Text = Properties.Resources.mnuItem_blocklyText;
					mnuItem_blockly.Click += new System.EventHandler(mnuItem_blockly_Click);
					mnuItem_mainBlocklyTitle.DropDownItems.Add(mnuItem_blockly);
				}

				ToolStripMenuItem mnuItem_cake = new ToolStripMenuItem();
				mnuItem_cake.Text = Properties.Resources.mnuItem_cakeText;
				mnuItem_cake.Click += new System.EventHandler(mnuItem_cake_Click);
				mnuItem_mainBlocklyTitle.DropDownItems.Add(mnuItem_cake);
			}
			// This group ignores menuType and appears whenever its folder exists.
			if (System.IO.Directory.Exists(_AppStartPath + "\\ESP8266Toolkit"))
			{
				ToolStripMenuItem esp_mainTitle = new ToolStripMenuItem();
				esp_mainTitle.Text = "ESP8266 Toolkit";
				menu.Items.Add(esp_mainTitle);
					
				ToolStripMenuItem mnuItem_blockly_mpy = new ToolStripMenuItem();
				mnuItem_blockly_mpy.Text = "ESP8266 Blockly for MicroPython";
				mnuItem_blockly_mpy.Click += new System.EventHandler(mnuItem_blockly_mpy_Click);
				esp_mainTitle.DropDownItems.Add(mnuItem_blockly_mpy);

				ToolStripMenuItem mnuItem_esp_ampy = new ToolStripMenuItem();
				mnuItem_esp_ampy.Text = "AmpGUI File Manager";
				mnuItem_esp_ampy.Click += new System.EventHandler(mnuItem_esp_ampy_Click);
				esp_mainTitle.DropDownItems.Add(mnuItem_esp_ampy);

				ToolStripMenuItem mnuItem_esp_flasher = new ToolStripMenuItem();
				mnuItem_esp_flasher.Text = "Flash MicroPython Firmware ";
				mnuItem_esp_flasher.Click += new System.EventHandler(mnuItem_esp_flasher_Click);
				esp_mainTitle.DropDownItems.Add(mnuItem_esp_flasher);

				ToolStripMenuItem mnuItem_esp_driver = new ToolStripMenuItem();
				mnuItem_esp_driver.Text = "Install CH340 Driver";
				mnuItem_esp_driver.Click += new System.EventHandler(mnuItem_esp_driver_Click);
				esp_mainTitle.DropDownItems.Add(mnuItem_esp_driver);
					
			}
			// The database submenu needs both a matching type (3, 4, 5 or 7) and an existing
			// folder; the submenu header has no click handler, only its three children do.
			if (menuType=="3" || menuType=="4" || menuType=="5" || menuType=="7")
			{
				if (System.IO.Directory.Exists(_AppStartPath + "\\MySQL"))
				{
					ToolStripMenuItem mnuItem_mysql = new ToolStripMenuItem();
					mnuItem_mysql.Text = Properties.Resources.submenu_mysql;

					ToolStripMenuItem mnuItem_startmysql = new ToolStripMenuItem();
					mnuItem_startmysql.Text = Properties.Resources.mnuitem_startmysqlText;
					mnuItem_startmysql.Click += new System.EventHandler(mnuItem_startmysql_Click);
					mnuItem_mysql.DropDownItems.Add(mnuItem_startmysql);

					ToolStripMenuItem mnuItem_stopmysql = new ToolStripMenuItem();
					mnuItem_stopmysql.Text = Properties.Resources.mnuitem_stopmysqlText;
					mnuItem_stopmysql.Click += new System.EventHandler(mnuItem_stopmysql_Click);
					mnuItem_mysql.DropDownItems.Add(mnuItem_stopmysql);

					ToolStripMenuItem mnuItem_heidisql = new ToolStripMenuItem();
					mnuItem_heidisql.Text = Properties.Resources.mnuItem_heidisqlText;
					mnuItem_heidisql.Click += new System.EventHandler(mnuItem_heidisql_Click);
					mnuItem_mysql.DropDownItems.Add(mnuItem_heidisql);

					menu.Items.Add(mnuItem_mysql);
				}
			}

			// This item ignores menuType and depends only on the folder.
			if (System.IO.Directory.Exists(_AppStartPath + "\\DBBrowserforSQLite"))
			{
				ToolStripMenuItem mnuItem_sqlite = new ToolStripMenuItem();
				mnuItem_sqlite.Text = "DB Browser for SQLite";
				mnuItem_sqlite.Click += new System.EventHandler(mnuItem_sqlite_Click);
				menu.Items.Add(mnuItem_sqlite);
			}

			// The nclass and exit items are always added, and always last.
			ToolStripMenuItem mnuItem_nclass = new ToolStripMenuItem();
			mnuItem_nclass.Text = Properties.Resources.mnuItem_nclassText;
			mnuItem_nclass.Click += new System.EventHandler(mnuItem_nclass_Click);
			menu.Items.Add(mnuItem_nclass);

			ToolStripMenuItem mnuItem_exit = new ToolStripMenuItem();
			mnuItem_exit.Text = Properties.Resources.mnuItem_exitText;
			mnuItem_exit.Click += new System.EventHandler(mnuItem_exit_Click);
			menu.Items.Add(mnuItem_exit);

			// The single-instance check runs after the whole menu is built. If another copy of
			// this executable runs, a warning is shown and Main returns before the icon is ever
			// made visible.
			if (RunningInstance() == null)
			{
				// The message box blocks until it is dismissed, so the tray icon only appears
				// after the user closes it.
				MessageBox.Show(Properties.Resources.main_MessageBoxShowOK, Properties.Resources.notifyIcon1Text, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);


				notifyIcon1.Icon = Properties.Resources.Icon1;
				notifyIcon1.Text = Properties.Resources.notifyIcon1Text;
				notifyIcon1.ContextMenuStrip = menu;

				// Right-click opens the ContextMenuStrip on its own; this handler adds the same
				// behaviour for the left button.
				notifyIcon1.MouseClick += new System.Windows.Forms.MouseEventHandler(MyClickHandler);

			}
			else
			{
				MessageBox.Show(Properties.Resources.main_MessageBoxShowError, Properties.Resources.notifyIcon1Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
				return;
			}
		

			// Application.Run with no form keeps the loop going until mnuItem_exit_Click calls
			// Application.Exit; the icon is then hidden so that its tray entry is removed as the
			// process ends.
			notifyIcon1.Visible = true;
			Application.Run();
			notifyIcon1.Visible = false;			
		}

		/// <summary>
		/// Returns another process with the same process name whose main module path equals this
		/// assembly's location, or null when there is none. Forward slashes are converted so the
		/// strings can match, and the comparison is exact and case-sensitive. A copy with the same
		/// name started from a different folder therefore does not count, and two such copies can
		/// run side by side.
		/// </summary>
		static Process RunningInstance()
		{
			Process current = Process.GetCurrentProcess();
			Process[] processes = Process.GetProcessesByName(current.ProcessName);

			//Loop through the running processes in with the same name 
			foreach (Process process in processes)
			{
				//Ignore the current process 
				if (process.Id != current.Id)
				{
					//Make sure that the process is running from the exe file. 
					if (Assembly.GetExecutingAssembly().Location.Replace("/", @"\") == process.MainModule.FileName)
					{
						//Return the other process instance.  
						return process;
					}
				}
			}

			//No other instance was found, return null.  
			return null;
		}


		/// <summary>
		/// NotifyIcon has no public way to open its context menu, so on a left click reflection
		/// looks up and invokes its non-public instance method ShowContextMenu, which opens the
		/// same menu a right click would.
		/// </summary>
		private static void MyClickHandler(object sender, MouseEventArgs e)
		{
			if (e.Button == MouseButtons.Left)
			{
				System.Reflection.MethodInfo mi = typeof(NotifyIcon).GetMethod("ShowContextMenu", BindingFlags.Instance | BindingFlags.NonPublic);
				mi.Invoke(notifyIcon1, null);
			}

		}

		/// <summary>
		/// Setting the current directory first means the started program, which has no working
		/// directory of its own, inherits the app folder. Any failure to start, such as a missing
		/// executable, is caught and shown as the shared error box. Most of the handlers below
		/// follow this same pattern.
		/// </summary>
		static void mnuItem_fchart_Click(object Sender, System.EventArgs e)
		{
			try
			{
				Directory.SetCurrentDirectory(_AppStartPath);	
				ProcessStartInfo pathform  = new ProcessStartInfo(_AppStartPath + "\\RunfChart.exe");
				Process formapp = new Process();
				formapp.StartInfo = pathform;
				formapp.Start();
			}
			catch
			{
				MessageBox.Show(Properties.Resources.EventHandle_MessageBoxShowError, Properties.Resources.notifyIcon1Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}

		/// <summary>
		/// Same pattern as mnuItem_fchart_Click, starting the code editor executable from the app
		/// folder.
		/// </summary>
		static void mnuItem_fchartcode_Click(object Sender, System.EventArgs e)
		{
			try
			{
				Directory.SetCurrentDirectory(_AppStartPath);	
				ProcessStartInfo pathform  = new ProcessStartInfo(_AppStartPath + "\\fChartCodeEditor.exe");
				Process formapp = new Process();
				formapp.StartInfo = pathform;
				formapp.Start();
			}
			catch
			{
				MessageBox.Show(Properties.Resources.EventHandle_MessageBoxShowError, Properties.Resources.notifyIcon1Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}

		

		/// <summary>
		/// Starts the portable executable in the NodeJS subfolder, using the same
		/// directory-then-start pattern.
		/// </summary>
		static void mnuItem_nodecli_Click(object Sender, System.EventArgs e)
		{
			try
			{
				Directory.SetCurrentDirectory(_AppStartPath);
				ProcessStartInfo Pathcmd = new ProcessStartInfo(_AppStartPath + "\\NodeJS\\NodeJSPortable.exe");
				Process cmdapp = new Process();
				cmdapp.StartInfo = Pathcmd;
				cmdapp.Start();
			}
			catch
			{
				MessageBox.Show(Properties.Resources.EventHandle_MessageBoxShowError, Properties.Resources.notifyIcon1Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}

		/// <summary>
		/// HOME, HOMEPATH and PATH are changed in this launcher's own environment, so the change
		/// persists for the rest of its life and is seen by children started later, not only by
		/// this one.
		/// </summary>
		static void mnuItem_nodered_Click(object Sender, System.EventArgs e)
		{
			try
			{
				Directory.SetCurrentDirectory(_AppStartPath);
				
				Process mProc = new Process();
				Environment.SetEnvironmentVariable("HOME", _AppStartPath + "\\NodeJS\\Data\\");
				Environment.SetEnvironmentVariable("HOMEPATH", _AppStartPath + "\\NodeJS\\Data\\");
				string theValue = Environment.GetEnvironmentVariable("PATH");
				// The Contains check keeps PATH from growing: the first click prepends the App
				// folder, and later clicks find it already present and leave PATH unchanged.
				if (!theValue.Contains(_AppStartPath + "\\NodeJS\\App\\"))
				{
					Environment.SetEnvironmentVariable("PATH", _AppStartPath + "\\NodeJS\\App\\;" + theValue);
				}

				// The command script runs directly, without shell execute, with the Data folder as
				// its working directory.
				mProc.StartInfo.FileName = _AppStartPath + "\\NodeJS\\Data\\node-red.cmd";
				mProc.StartInfo.WorkingDirectory = _AppStartPath + "\\NodeJS\\Data";
				mProc.StartInfo.Verb = "runas";
				mProc.StartInfo.UseShellExecute = false;
				mProc.Start();
			}
			catch
			{
				MessageBox.Show(Properties.Resources.EventHandle_MessageBoxShowError, Properties.Resources.notifyIcon1Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}

		/// <summary>
		/// Opens the page on local port 1880; it only loads if the server from
		/// mnuItem_nodered_Click is already running. If starting chrome throws, msedge is tried
		/// before the error box is shown.
		/// </summary>
		static void mnuItem_startnodered_Click(object Sender, System.EventArgs e)
		{
			try
			{
				Directory.SetCurrentDirectory(_AppStartPath);
				Process.Start(chrome, "http://localhost:1880");
			}
			catch
			{
				try
				{
					Directory.SetCurrentDirectory(_AppStartPath);
					Process.Start(msedge, "http://localhost:1880");
				}
				catch
				{
					MessageBox.Show(Properties.Resources.EventHandle_MessageBoxShowError, Properties.Resources.notifyIcon1Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
				}
			}
		}

		/// <summary>
		/// Builds a quoted file URL from the folder, the page name and the culture suffix. With
		/// "en", for example, it opens HtmlEditor\index_en.html, and the quotes keep a path with
		/// spaces as a single argument.
		/// </summary>
		static void mnuItem_html_Click(object Sender, System.EventArgs e)
		{
			try
			{
				string language = "_" + cultureUI_lang;
				string folderName = "HtmlEditor";
				string sourceName = "index";

				Directory.SetCurrentDirectory(_AppStartPath);
				Process.Start(chrome, "\"file://" + _AppStartPath + "\\" + folderName + "\\" + sourceName + language + ".html\"");				
			}
			catch
			{
				try
				{
					string language = "_" + cultureUI_lang;
					string folderName = "HtmlEditor";
					string sourceName = "index";

					Directory.SetCurrentDirectory(_AppStartPath);
					Process.Start(msedge, "\"file://" + _AppStartPath + "\\" + folderName + "\\" + sourceName + language + ".html\"");
				}
				catch
				{
					MessageBox.Show(Properties.Resources.EventHandle_MessageBoxShowError, Properties.Resources.notifyIcon1Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
				}
			}		
		}


		/// <summary>
		/// Starts the IDLE launcher executable in the WinPython folder.
		/// </summary>
		static void mnuItem_idle_Click(object Sender, System.EventArgs e)
		{
			try
			{
				Directory.SetCurrentDirectory(_AppStartPath);
				ProcessStartInfo Pathcmd = new ProcessStartInfo(_AppStartPath + "\\WinPython\\IDLE (Python GUI).exe");
				Process cmdapp = new Process();
				cmdapp.StartInfo = Pathcmd;
				cmdapp.Start();
			}
			catch
			{
				MessageBox.Show(Properties.Resources.EventHandle_MessageBoxShowError, Properties.Resources.notifyIcon1Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}

		/// <summary>
		/// Starts the Spyder executable in the WinPython folder.
		/// </summary>
		static void mnuItem_spyder_Click(object Sender, System.EventArgs e)
		{
			try
			{
				Directory.SetCurrentDirectory(_AppStartPath);
				ProcessStartInfo Pathcmd = new ProcessStartInfo(_AppStartPath + "\\WinPython\\Spyder.exe");
				Process cmdapp = new Process();
				cmdapp.StartInfo = Pathcmd;
				cmdapp.Start();
			}
			catch
			{
				MessageBox.Show(Properties.Resources.EventHandle_MessageBoxShowError, Properties.Resources.notifyIcon1Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}

		/// <summary>
		/// Starts the Spyder reset executable in the WinPython folder.
		/// </summary>
		static void mnuItem_resetspyder_Click(object Sender, System.EventArgs e)
		{
			try
			{
				Directory.SetCurrentDirectory(_AppStartPath);
				ProcessStartInfo Pathcmd = new ProcessStartInfo(_AppStartPath + "\\WinPython\\Spyder reset.exe");
				Process cmdapp = new Process();
				cmdapp.StartInfo = Pathcmd;
				cmdapp.Start();
			}
			catch
			{
				MessageBox.Show(Properties.Resources.EventHandle_MessageBoxShowError, Properties.Resources.notifyIcon1Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}

		/// <summary>
		/// For type 7, if the .vbs script exists it runs through cscript in a hidden window, with
		/// //B (batch mode) and //Nologo (no banner), from the scripts folder; otherwise the .bat
		/// next to it is started. All other types start the notebook executable.
		/// </summary>
		static void mnuItem_jupyter_Click(object Sender, System.EventArgs e)
		{
			try
			{
				Directory.SetCurrentDirectory(_AppStartPath);

				if (menuType == "7")
				{
					if (System.IO.File.Exists(_AppStartPath + @"\WinPython\scripts\thonny.vbs"))
					{
						ProcessStartInfo start = new ProcessStartInfo();

						string currentFolder = _AppStartPath + @"\WinPython\scripts";
						string command = "//B //Nologo \"" + _AppStartPath + @"\WinPython\scripts\thonny.vbs""";
						start.WindowStyle = ProcessWindowStyle.Hidden;
						start.FileName = "cscript";
						start.WorkingDirectory = currentFolder;
						start.Arguments = command;

						Process scriptapp = new Process();
						scriptapp.StartInfo = start;
						scriptapp.Start();
					}
					else
					{
						Process.Start(_AppStartPath + @"\WinPython\scripts\thonny.bat");
					}

				}
				else
				{
					Process.Start(_AppStartPath + "\\WinPython\\Jupyter Notebook.exe");
				}
			}
			catch
			{
				MessageBox.Show(Properties.Resources.EventHandle_MessageBoxShowError, Properties.Resources.notifyIcon1Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}

		/// <summary>
		/// Starts the command prompt executable in the WinPython folder.
		/// </summary>
		static void mnuItem_cli_Click(object Sender, System.EventArgs e)
		{
			try
			{
				Directory.SetCurrentDirectory(_AppStartPath);
				ProcessStartInfo Pathcmd = new ProcessStartInfo(_AppStartPath + "\\WinPython\\WinPython Command Prompt.exe");
				Process cmdapp = new Process();
				cmdapp.StartInfo = Pathcmd;
				cmdapp.Start();
			}
			catch
			{
				MessageBox.Show(Properties.Resources.EventHandle_MessageBoxShowError, Properties.Resources.notifyIcon1Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}

		/// <summary>
		/// Type 7 starts the interpreter executable; every other type runs the console batch file
		/// in the scripts folder instead.
		/// </summary>
		static void mnuItem_repl_Click(object Sender, System.EventArgs e)
		{
			try
			{
				Directory.SetCurrentDirectory(_AppStartPath);

				if (menuType == "7")
				{
					ProcessStartInfo Pathcmd = new ProcessStartInfo(_AppStartPath + "\\WinPython\\WinPython Interpreter.exe");
					Process cmdapp = new Process();
					cmdapp.StartInfo = Pathcmd;
					cmdapp.Start();
				}
				else
				{
					Process.Start(_AppStartPath + "\\WinPython\\scripts\\ipython_console.bat");
				}
			}
			catch
			{
				MessageBox.Show(Properties.Resources.EventHandle_MessageBoxShowError, Properties.Resources.notifyIcon1Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}

		/// <summary>
		/// Same two-browser pattern as mnuItem_html_Click, opening
		/// Blockly\index_&lt;culture&gt;.html.
		/// </summary>
		static void mnuItem_blockly_Click(object Sender, System.EventArgs e)
		{
			try
			{

				string language = "_" + cultureUI_lang;
				string folderName = "Blockly";
				string sourceName = "index";

				Directory.SetCurrentDirectory(_AppStartPath);
				Process.Start(chrome,"\"file://" + _AppStartPath + "\\" + folderName + "\\" +  sourceName + language + ".html\"");
			}
			catch
			{
				try
				{
					string language = "_" + cultureUI_lang;
					string folderName = "Blockly";
					string sourceName = "index";

					Directory.SetCurrentDirectory(_AppStartPath);
					Process.Start(msedge, "\"file://" + _AppStartPath + "\\" + folderName + "\\" + sourceName + language + ".html\"");
				}
				catch
				{
					MessageBox.Show(Properties.Resources.EventHandle_MessageBoxShowError, Properties.Resources.notifyIcon1Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
				}
			}		
		}

		/// <summary>
		/// Opens indexJS_&lt;culture&gt;.html in the Blockly folder; this handler is only attached
		/// to the menu for type 3.
		/// </summary>
		static void mnuItem_blockly2_Click(object Sender, System.EventArgs e)
		{
			try
			{
				string language = "_" + cultureUI_lang;
				string folderName = "Blockly";
				string sourceName = "indexJS";				

				Directory.SetCurrentDirectory(_AppStartPath);
				Process.Start(chrome, "\"file://" + _AppStartPath + "\\" + folderName + "\\" + sourceName + language + ".html\"");
			}
			catch
			{
				try
				{
					string language = "_" + cultureUI_lang;
					string folderName = "Blockly";
					string sourceName = "indexJS";

					Directory.SetCurrentDirectory(_AppStartPath);
					Process.Start(msedge, "\"file://" + _AppStartPath + "\\" + folderName + "\\" + sourceName + language + ".html\"");
				}
				catch
				{
					MessageBox.Show(Properties.Resources.EventHandle_MessageBoxShowError, Properties.Resources.notifyIcon1Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
				}
			}
		}

		/// <summary>
		/// Opens the localized index page in the cakeblocklyC folder, trying chrome and then
		/// msedge.
		/// </summary>
		static void mnuItem_cake_Click(object Sender, System.EventArgs e)
		{
			try
			{
				string language = "_" + cultureUI_lang;
				string folderName = "cakeblocklyC";
				string sourceName = "index";

				Directory.SetCurrentDirectory(_AppStartPath);
				Process.Start(chrome, "\"file://" + _AppStartPath + "\\" + folderName + "\\" + sourceName + language + ".html\"");
			}
			catch
			{
				try
				{
					string language = "_" + cultureUI_lang;
					string folderName = "cakeblocklyC";
					string sourceName = "index";

					Directory.SetCurrentDirectory(_AppStartPath);
					Process.Start(msedge, "\"file://" + _AppStartPath + "\\" + folderName + "\\" + sourceName + language + ".html\"");
				}
				catch
				{
					MessageBox.Show(Properties.Resources.EventHandle_MessageBoxShowError, Properties.Resources.notifyIcon1Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
				}
			}		
		}

		/// <summary>
		/// The language suffix is empty, so this always opens ESP8266Toolkit\index.html whatever
		/// the culture.
		/// </summary>
		static void mnuItem_blockly_mpy_Click(object Sender, System.EventArgs e)
		{
			try
			{
				string language = "";
				string folderName = "ESP8266Toolkit";
				string sourceName = "index";

				Directory.SetCurrentDirectory(_AppStartPath);
				Process.Start(chrome, "\"file://" + _AppStartPath + "\\" + folderName + "\\" + sourceName + language + ".html\"");
			}
			catch
			{
				try
				{
					string language = "";
					string folderName = "ESP8266Toolkit";
					string sourceName = "index";

					Directory.SetCurrentDirectory(_AppStartPath);
					Process.Start(msedge, "\"file://" + _AppStartPath + "\\" + folderName + "\\" + sourceName + language + ".html\"");
				}
				catch
				{
					MessageBox.Show(Properties.Resources.EventHandle_MessageBoxShowError, Properties.Resources.notifyIcon1Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
				}
			}
		}

		/// <summary>
		/// Here the current directory is set to the tool's own folder rather than the app folder.
		/// Every handler sets the current directory before starting anything, so leaving it pointed
		/// here does not affect later clicks.
		/// </summary>
		static void mnuItem_esp_ampy_Click(object Sender, EventArgs e)
		{
			try
			{
				Directory.SetCurrentDirectory(_AppStartPath + "\\ESP8266Toolkit\\ampyGUI");
				Process.Start(_AppStartPath + @"\ESP8266Toolkit\ampyGUI\AmpyGUI.exe");
			}
			catch
			{
				MessageBox.Show(Properties.Resources.EventHandle_MessageBoxShowError, Properties.Resources.notifyIcon1Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}


		/// <summary>
		/// The current directory is set to the ESP8266Toolkit folder before the flasher executable
		/// starts.
		/// </summary>
		static void mnuItem_esp_flasher_Click(object Sender, EventArgs e)
		{
			try
			{
				Directory.SetCurrentDirectory(_AppStartPath + "\\ESP8266Toolkit");
				Process.Start(_AppStartPath + @"\ESP8266Toolkit\NodeMCU-PyFlasher.exe");
			}
			catch
			{
				MessageBox.Show(Properties.Resources.EventHandle_MessageBoxShowError, Properties.Resources.notifyIcon1Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}

		/// <summary>
		/// The current directory is set to the ESP8266Toolkit folder before the driver installer
		/// starts.
		/// </summary>
		static void mnuItem_esp_driver_Click(object Sender, EventArgs e)
		{
			try
			{
				Directory.SetCurrentDirectory(_AppStartPath + "\\ESP8266Toolkit");
				Process.Start(_AppStartPath + @"\ESP8266Toolkit\CH341SER.EXE");
			}
			catch
			{
				MessageBox.Show(Properties.Resources.EventHandle_MessageBoxShowError, Properties.Resources.notifyIcon1Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}

		/// <summary>
		/// Opens the localized index page in the MyMind folder, trying chrome and then msedge; the
		/// item only exists when that folder was present at startup.
		/// </summary>
		static void mnuItem_mymind_Click(object Sender, System.EventArgs e)
		{
			try
			{
				string language = "_" + cultureUI_lang;
				string folderName = "MyMind";
				string sourceName = "index";

				Directory.SetCurrentDirectory(_AppStartPath);
				Process.Start(chrome, "\"file://" + _AppStartPath + "\\" + folderName + "\\" + sourceName + language + ".html\"");
			}
			catch
			{
				try
				{
					string language = "_" + cultureUI_lang;
					string folderName = "MyMind";
					string sourceName = "index";
				
					Directory.SetCurrentDirectory(_AppStartPath);
					Process.Start(msedge, "\"file://" + _AppStartPath + "\\" + folderName + "\\" + sourceName + language + ".html\"");
				}
				catch
				{
					MessageBox.Show(Properties.Resources.EventHandle_MessageBoxShowError, Properties.Resources.notifyIcon1Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
				}
			}			
		}

		/// <summary>
		/// Runs start.exe in the MySQL folder; this item only exists when that folder was found at
		/// startup.
		/// </summary>
		static void mnuItem_startmysql_Click(object Sender, System.EventArgs e)
		{
			try
			{
				Directory.SetCurrentDirectory(_AppStartPath);
				Process.Start(_AppStartPath + @"\MySQL\start.exe");
			}
			catch
			{
				MessageBox.Show(Properties.Resources.EventHandle_MessageBoxShowError, Properties.Resources.notifyIcon1Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}

		/// <summary>
		/// Runs stop.exe in the MySQL folder.
		/// </summary>
		static void mnuItem_stopmysql_Click(object Sender, System.EventArgs e)
		{
			try
			{
				Directory.SetCurrentDirectory(_AppStartPath);
				Process.Start(_AppStartPath + @"\MySQL\stop.exe");
			}
			catch
			{
				MessageBox.Show(Properties.Resources.EventHandle_MessageBoxShowError, Properties.Resources.notifyIcon1Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}

		/// <summary>
		/// Starts heidisql.exe in the MySQL folder.
		/// </summary>
		static void mnuItem_heidisql_Click(object Sender, System.EventArgs e)
		{
			try
			{
				Directory.SetCurrentDirectory(_AppStartPath);
				Process.Start(_AppStartPath + @"\MySQL\heidisql.exe");
			}
			catch
			{
				MessageBox.Show(Properties.Resources.EventHandle_MessageBoxShowError, Properties.Resources.notifyIcon1Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
			}			
		}

		/// <summary>
		/// Starts the executable in the DBBrowserforSQLite folder; this item only exists when that
		/// folder was found at startup.
		/// </summary>
		static void mnuItem_sqlite_Click(object Sender, System.EventArgs e)
		{
			try
			{
				Directory.SetCurrentDirectory(_AppStartPath);
				Process.Start(_AppStartPath + @"\DBBrowserforSQLite\DB Browser for SQLite.exe");
			}
			catch
			{
				MessageBox.Show(Properties.Resources.EventHandle_MessageBoxShowError, Properties.Resources.notifyIcon1Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}

		/// <summary>
		/// Runs NClass.bat without shell execute, with the NClass folder as its working directory,
		/// so the batch file runs from its own folder.
		/// </summary>
		static void mnuItem_nclass_Click(object Sender, System.EventArgs e)
		{
			try
			{
				Directory.SetCurrentDirectory(_AppStartPath);
				Process mProc = new Process();
				ProcessStartInfo psi = new ProcessStartInfo();
				psi.WorkingDirectory = _AppStartPath + "\\NClass\\";
				psi.FileName = _AppStartPath + "\\NClass\\NClass.bat";
				psi.UseShellExecute = false;

				mProc.StartInfo = psi;
				mProc.Start();
			}
			catch
			{
				MessageBox.Show(Properties.Resources.EventHandle_MessageBoxShowError, Properties.Resources.notifyIcon1Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}

		/// <summary>
		/// Application.Exit ends the Application.Run loop in Main, which then hides the tray icon
		/// and returns.
		/// </summary>
		static void mnuItem_exit_Click(object Sender, System.EventArgs e)
		{
			Application.Exit();
		}
	}
}
