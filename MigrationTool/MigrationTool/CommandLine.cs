/*
 * Parses the process command line into --Name value pairs, checks each name against an allowed
 * list and stores it in the static MigrationDefinitions settings that the migration reads.
 * ParseCommandLine splits the line and hands each command to HandleCommand in order. The first
 * unknown name or unusable folder shows the help box and makes parsing return false, but commands
 * before it stay applied.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Reflection;
using System.Windows.Forms;
using System.IO;

namespace MigrationTool
{
	static class CommandLine
	{
		/// <summary>
		/// Upper-case names accepted after "--". ParseCommandLine upper-cases each given name
		/// before looking it up, so --Help, which is not listed, reaches showHelp through the
		/// unknown-parameter error.
		/// </summary>
		static string[] ALLOWEDCOMMANDS = new string[]
		{
			"SOURCE",
			"DESTINATION",
			"LOCALE",
			"DESKTOP",
			"CONVERT",
			"IGNORESESSIONS",
			"IGNORENOTEBOOKS",
			"IGNORESEARCH",
			"IGNOREPAPERREPLAY",
			"COPY",
			"SHAREDLOCATION",
			"FORCERUN"
		};

		/// <summary>
		/// Shows usage in a modal message box with the executing assembly's version. When msgerror
		/// is non-empty, an Error line appears above the parameter list.
		/// </summary>
		static private void showHelp(string msgerror)
		{
			StringBuilder help = new StringBuilder();
			help.AppendLine("Quabenor Data Migration Tool");
			help.AppendLine("Version:" + System.Reflection.Assembly.GetExecutingAssembly().GetName().Version);
			help.AppendLine("");
			if (!string.IsNullOrEmpty(msgerror))
			{
				help.AppendLine("Error:" + msgerror);
				help.AppendLine("");
			}

			help.AppendLine("Parameters:");
			help.AppendLine("  --Help");
			help.AppendLine("  --Source            Source data folder.");
			help.AppendLine("  --SharedLocation    Folder to check and put unselected data.");
			help.AppendLine("  --Destination       Destination data folder.");
			help.AppendLine("  --Desktop           Tool run from desktop application.");
			help.AppendLine("  --Convert           Convert AFP Files.");
			help.AppendLine("  --IgnoreNotebooks   Doesnt Migrate notebook data.");
			help.AppendLine("  --IgnoreSessions    Doesnt Migrate Session data.");
			help.AppendLine("  --IgnoreSearch      Doesnt Migrate Search data.");
			help.AppendLine("  --IgnorePaperReplay Doesnt Migrate Paper Replay data.");
			help.AppendLine("  --Copy              Copies files instead of moves them.");
			help.AppendLine("  --Locale            Country code to display UI in 'en-US', 'ko-KR'");

			MessageBox.Show(help.ToString(), "Invalid Command Line", MessageBoxButtons.OK);
		}

		public struct Command
		{
			public string Name { get; set; }
			public string Param { get; set; }
		}

		/// <summary>
		/// Return false, if we should exit..
		/// </summary>
		public static bool HandleCommand(Command cmd)
		{
			// Each name is tested in its own if, matched case-insensitively by upper-casing. Flags
			// are only ever set to true here.
			if (cmd.Name.ToUpper().Equals("IGNORESEARCH"))
				MigrationDefinitions.IgnoreSearch = true;
			if (cmd.Name.ToUpper().Equals("LOCALE"))
				MigrationDefinitions.Locale = cmd.Param;
			if (cmd.Name.ToUpper().Equals("IGNORESESSIONS"))
				MigrationDefinitions.IgnoreSessions = true;
			if (cmd.Name.ToUpper().Equals("IGNOREPAPERREPLAY"))
				MigrationDefinitions.IgnorePaperReplay = true;
			if (cmd.Name.ToUpper().Equals("COPY"))
				MigrationDefinitions.CopyFiles = true;
			if (cmd.Name.ToUpper().Equals("IGNORENOTEBOOKS"))
				MigrationDefinitions.IgnoreNotebooks = true;
			if (cmd.Name.ToUpper().Equals("FORCERUN"))
				MigrationDefinitions.ForceRun = true;

			// --Source C:\Old gives C:\Old\data and C:\Old\library. Path.Combine throws on a null
			// or invalid path, as when --Source has no value, and the catch turns that into help
			// and a false result.
			if (cmd.Name.ToUpper().Equals("SOURCE"))
			{
				try
				{
					MigrationDefinitions.SourceDatabaseLocation = Path.Combine(cmd.Param, "data");
					MigrationDefinitions.SourceLibraryLocation = Path.Combine(cmd.Param, "library");
					MigrationDefinitions.SourcePathOverriden = true;
				}
				catch
				{
					showHelp("Invalid Source folder specified '" + cmd.Param + "'.");
					return false;
				}
			}
			if (cmd.Name.ToUpper().Equals("DESKTOP"))
				MigrationDefinitions.Desktop = true;
			if (cmd.Name.ToUpper().Equals("SHAREDLOCATION"))
				MigrationDefinitions.SharedLocation = cmd.Param;

			if (cmd.Name.ToUpper().Equals("DESTINATION"))
			{
				try
				{
					// A missing destination is created here. If creation fails, the catch shows
					// help and returns false before any migration starts.
					if (!Directory.Exists(cmd.Param))
						Directory.CreateDirectory(cmd.Param);
					MigrationDefinitions.DestinationDatabaseLocation = Path.Combine(cmd.Param, "data");
					MigrationDefinitions.DestinationLocation = cmd.Param;
				}
				catch
				{
					showHelp("Invalid Destination folder specified '" + cmd.Param + "'.");
					return false;
				}
			}

			return true;
		}

		public static bool ParseCommandLine()
		{
			// Environment.CommandLine is the raw line with the program path included. After
			// splitting on "--", entry 0 is the program, so the array and loop skip it.
			string cmdLine = Environment.CommandLine;
			if (string.IsNullOrEmpty(cmdLine))
				return true;

			string[] CommandsLine = cmdLine.Split(new string[] { "--" }, StringSplitOptions.RemoveEmptyEntries);

			Command[] Commands = new Command[CommandsLine.Length - 1];

			for (int i = 1; i < CommandsLine.Length; i++)
			{
				// The name runs up to the first space and the rest is the parameter, trimmed and
				// with its quotes removed. For example, 'Source "C:\Old Data" ' gives Name Source
				// and Param C:\Old Data. A bare 'Copy' has no space and leaves Param null.
				int pos = CommandsLine[i].IndexOf(" ");
				if (pos == -1)
				{
					Commands[i - 1].Name = CommandsLine[i].Trim();
				}
				else
				{
					Commands[i - 1].Name = CommandsLine[i].Substring(0, pos);
					Commands[i - 1].Param = CommandsLine[i].Substring(pos + 1).Trim().Trim('"');
				}
			}

			List<string> allowed = new List<string>(ALLOWEDCOMMANDS);
			foreach (Command cmd in Commands)
			{
				if (!allowed.Contains(cmd.Name.ToUpper()))
				{
					showHelp("Unknown parameter '" + cmd.Name + "'.");
					return false;
				}

				if (!HandleCommand(cmd))
					return false;
			}
			return true;
		}
	}
}
