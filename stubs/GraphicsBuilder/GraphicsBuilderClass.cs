// Stand-in for Citect's Graphics Builder automation class, which only a Citect machine provides.
// It takes its projects from GraphicsBuilder.txt in the working directory, one a line, "Name" or
// "Name=Include1,Include2", and prints each command it is asked to carry out on standard output.
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;

namespace GraphicsBuilder
{
	public class GraphicsBuilderClass
	{
		private List<string> Projects = new List<string>();
		private Dictionary<string, string[]> Includes = new Dictionary<string, string[]>();
		private string sSelected = "";
		private int iProject;
		private int iInclude;

		public bool Visible;

		public GraphicsBuilderClass()
		{
			if (File.Exists("GraphicsBuilder.txt"))
			{
				foreach (string sLine in File.ReadAllLines("GraphicsBuilder.txt"))
				{
					string[] sParts = sLine.Split('=');
					string sName = sParts[0].Trim();
					if (sName != "")
					{
						Projects.Add(sName);
						Includes[sName] = sParts.Length > 1 ? sParts[1].Split(new char[] {','}, StringSplitOptions.RemoveEmptyEntries) : new string[0];
					}
				}
			}
			if (Projects.Count > 0)
			{
				sSelected = Projects[0];
			}
		}

		public string ProjectFirst()
		{
			iProject = 0;
			return Step(Projects, iProject);
		}

		public string ProjectNext()
		{
			return Step(Projects, ++iProject);
		}

		public void ProjectSelect(string sName)
		{
			sSelected = sName;
		}

		public string ProjectSelected()
		{
			return sSelected;
		}

		public string ProjectFirstInclude()
		{
			iInclude = 0;
			return Step(SelectedIncludes(), iInclude);
		}

		public string ProjectNextInclude()
		{
			return Step(SelectedIncludes(), ++iInclude);
		}

		public void ProjectPackLibraries()
		{
			Print("ProjectPackLibraries");
		}

		public void ProjectPackDatabase()
		{
			Print("ProjectPackDatabase");
		}

		public void ProjectUpdatePages(bool bFast)
		{
			Console.WriteLine("ProjectUpdatePages " + sSelected + " " + bFast);
		}

		public void ProjectCompile()
		{
			Print("ProjectCompile");
		}

		public void Quit()
		{
			Print("Quit");
		}

		private string[] SelectedIncludes()
		{
			string[] sNames;
			return Includes.TryGetValue(sSelected, out sNames) ? sNames : new string[0];
		}

		// Past the last entry the editor's automation call fails, as Citect's does.
		private static string Step(IList<string> sNames, int i)
		{
			if (i >= sNames.Count)
			{
				throw new COMException("No more projects");
			}
			return sNames[i];
		}

		private void Print(string sCommand)
		{
			Console.WriteLine(sCommand + " " + sSelected);
		}
	}
}
