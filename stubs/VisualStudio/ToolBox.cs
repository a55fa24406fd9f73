// Stand-in for the toolbox of Visual Studio's automation model (EnvDTE.ToolBox and its tabs and
// items), part of the Visual Studio stand-in in DTE.cs. The tabs and items are kept in a small text
// file in the user's folder (~/.visualstudio-toolbox, or the file that the VISUALSTUDIO_TOOLBOX
// variable names), one line per tab and per item, and written after each change, so installs and
// uninstalls can be seen one after another. As in Visual Studio, a new tab holds the Pointer item.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;

namespace VisualStudio
{
	public class ToolBox : EnvDTE.ToolBox
	{
		readonly DTE dte;
		readonly ToolBoxTabs tabs;
		internal ToolBoxTab activeTab;

		internal ToolBox(DTE dte)
		{
			this.dte = dte;
			tabs = ToolBoxTabs.Load(this);
		}

		public EnvDTE.DTE DTE
		{
			get { return dte; }
		}

		public EnvDTE.Window Parent
		{
			get { return ((Windows)dte.Windows).toolBox; }
		}

		public EnvDTE.ToolBoxTab ActiveTab
		{
			get { return activeTab; }
		}

		public ToolBoxTabs ToolBoxTabs
		{
			get { return tabs; }
		}

		EnvDTE.ToolBoxTabs EnvDTE.ToolBox.ToolBoxTabs
		{
			get { return tabs; }
		}
	}

	public class ToolBoxTabs : EnvDTE.ToolBoxTabs
	{
		internal readonly ToolBox toolBox;
		readonly List<ToolBoxTab> list = new List<ToolBoxTab>();

		ToolBoxTabs(ToolBox toolBox)
		{
			this.toolBox = toolBox;
		}

		/// <summary>
		/// The file that keeps the toolbox.
		/// </summary>
		public static string FilePath
		{
			get
			{
				string path = Environment.GetEnvironmentVariable("VISUALSTUDIO_TOOLBOX");
				if (string.IsNullOrEmpty(path))
					path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".visualstudio-toolbox");
				return path;
			}
		}

		/// <summary>
		/// Reads the toolbox file: "tab" lines start a tab, "item" lines add an item with its data to
		/// the last tab. Without a file the toolbox has the General tab only.
		/// </summary>
		internal static ToolBoxTabs Load(ToolBox toolBox)
		{
			ToolBoxTabs tabs = new ToolBoxTabs(toolBox);
			if (!File.Exists(FilePath))
			{
				tabs.list.Add(new ToolBoxTab(tabs, "General"));
				return tabs;
			}
			ToolBoxTab tab = null;
			foreach (string line in File.ReadAllLines(FilePath))
			{
				string[] parts = line.Split('\t');
				if (parts[0] == "tab" && parts.Length > 1)
					tabs.list.Add(tab = new ToolBoxTab(tabs, parts[1]));
				else if (parts[0] == "item" && parts.Length > 2 && tab != null)
					tab.items.list.Add(new ToolBoxItem(tab.items, parts[1], parts[2]));
			}
			return tabs;
		}

		internal void Save()
		{
			List<string> lines = new List<string>();
			foreach (ToolBoxTab tab in list)
			{
				lines.Add("tab\t" + tab.Name);
				foreach (ToolBoxItem item in tab.items.list)
					lines.Add("item\t" + item.Name + "\t" + item.Data);
			}
			File.WriteAllLines(FilePath, lines.ToArray());
		}

		public EnvDTE.DTE DTE
		{
			get { return toolBox.DTE; }
		}

		public EnvDTE.ToolBox Parent
		{
			get { return toolBox; }
		}

		public int Count
		{
			get { return list.Count; }
		}

		/// <summary>
		/// Walks a copy, so a tab may be deleted while the tabs are walked.
		/// </summary>
		public IEnumerator GetEnumerator()
		{
			return list.ToArray().GetEnumerator();
		}

		/// <summary>
		/// Finds a tab by its name or by its 1-based position.
		/// </summary>
		public EnvDTE.ToolBoxTab Item(object index)
		{
			if (index is int && (int)index >= 1 && (int)index <= list.Count) return list[(int)index - 1];
			foreach (ToolBoxTab tab in list)
				if (tab.Name == index as string) return tab;
			throw new ArgumentException("No such tab: " + index, "index");
		}

		public EnvDTE.ToolBoxTab Add(string Name)
		{
			if (string.IsNullOrEmpty(Name)) throw new ArgumentException("A tab needs a name.", "Name");
			ToolBoxTab tab = new ToolBoxTab(this, Name);
			tab.items.list.Add(new ToolBoxItem(tab.items, "Pointer", ""));
			list.Add(tab);
			Save();
			return tab;
		}

		internal void remove(ToolBoxTab tab)
		{
			list.Remove(tab);
			if (toolBox.activeTab == tab) toolBox.activeTab = null;
			Save();
		}
	}

	public class ToolBoxTab : EnvDTE.ToolBoxTab
	{
		readonly ToolBoxTabs tabs;
		internal readonly ToolBoxItems items;

		internal ToolBoxTab(ToolBoxTabs tabs, string name)
		{
			this.tabs = tabs;
			Name = name;
			items = new ToolBoxItems(this);
		}

		public string Name { get; set; }

		public EnvDTE.ToolBoxTabs Collection
		{
			get { return tabs; }
		}

		public EnvDTE.DTE DTE
		{
			get { return tabs.DTE; }
		}

		public EnvDTE.ToolBoxItems ToolBoxItems
		{
			get { return items; }
		}

		public void Activate()
		{
			tabs.toolBox.activeTab = this;
		}

		public void Delete()
		{
			tabs.remove(this);
		}

		internal void changed()
		{
			tabs.Save();
		}

		bool EnvDTE.ToolBoxTab.ListView { get => throw VisualStudio.DTE.No(); set => throw VisualStudio.DTE.No(); }
	}

	public class ToolBoxItems : EnvDTE.ToolBoxItems
	{
		readonly ToolBoxTab tab;
		internal readonly List<ToolBoxItem> list = new List<ToolBoxItem>();
		internal ToolBoxItem selected;

		internal ToolBoxItems(ToolBoxTab tab)
		{
			this.tab = tab;
		}

		public EnvDTE.ToolBoxTab Parent
		{
			get { return tab; }
		}

		public EnvDTE.DTE DTE
		{
			get { return tab.DTE; }
		}

		public int Count
		{
			get { return list.Count; }
		}

		public EnvDTE.ToolBoxItem SelectedItem
		{
			get { return selected; }
		}

		public IEnumerator GetEnumerator()
		{
			return list.ToArray().GetEnumerator();
		}

		/// <summary>
		/// Finds an item by its name or by its 1-based position.
		/// </summary>
		public EnvDTE.ToolBoxItem Item(object index)
		{
			if (index is int && (int)index >= 1 && (int)index <= list.Count) return list[(int)index - 1];
			foreach (ToolBoxItem item in list)
				if (item.Name == index as string) return item;
			throw new ArgumentException("No such item: " + index, "index");
		}

		/// <summary>
		/// Adds a component by its name and the path of its assembly; an item of the same name is
		/// replaced, so the toolbox lists a component once.
		/// </summary>
		public EnvDTE.ToolBoxItem Add(string Name, object Data, EnvDTE.vsToolBoxItemFormat Format)
		{
			if (string.IsNullOrEmpty(Name)) throw new ArgumentException("An item needs a name.", "Name");
			list.RemoveAll(i => i.Name == Name);
			ToolBoxItem item = new ToolBoxItem(this, Name, Convert.ToString(Data));
			list.Add(item);
			tab.changed();
			return item;
		}

		internal void remove(ToolBoxItem item)
		{
			list.Remove(item);
			if (selected == item) selected = null;
			tab.changed();
		}
	}

	public class ToolBoxItem : EnvDTE.ToolBoxItem
	{
		readonly ToolBoxItems items;

		internal ToolBoxItem(ToolBoxItems items, string name, string data)
		{
			this.items = items;
			Name = name;
			Data = data;
		}

		public string Name { get; set; }

		/// <summary>
		/// What the item was added with; for a .NET component, the path of its assembly.
		/// </summary>
		public string Data { get; private set; }

		public EnvDTE.ToolBoxItems Collection
		{
			get { return items; }
		}

		public EnvDTE.DTE DTE
		{
			get { return items.DTE; }
		}

		public void Select()
		{
			items.selected = this;
		}

		public void Delete()
		{
			items.remove(this);
		}
	}
}
