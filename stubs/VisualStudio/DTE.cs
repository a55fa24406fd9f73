// Stand-in for Visual Studio's automation object, the DTE that the ProgId "VisualStudio.DTE.7.1"
// names. This machine has no Visual Studio: the toolbox installer (PrivoTra.Install) creates this
// class through Interaction.CreateObject, which under Mono looks for a class with that ProgId in the
// assemblies beside the program. It offers only the toolbox window; the toolbox keeps its tabs and items in a
// small file in the user's folder (see ToolBox.cs). Members the installer never calls throw
// NotSupportedException.
using System;
using System.Collections;
using System.Runtime.InteropServices;

namespace VisualStudio
{
	[ComVisible(true)]
	[ProgId("VisualStudio.DTE.7.1")]
	public class DTE : EnvDTE.DTE
	{
		readonly Windows windows;

		public DTE()
		{
			windows = new Windows(this);
		}

		public EnvDTE.Windows Windows
		{
			get { return windows; }
		}

		/// <summary>
		/// Commands only show windows, and the stand-in has none to show.
		/// </summary>
		public void ExecuteCommand(string CommandName, string CommandArgs = "")
		{
			// Any nonempty command name is accepted and nothing runs. Visual Studio instead
			// carries out the named command and fails for one it does not know or cannot run.
			if (string.IsNullOrEmpty(CommandName)) throw new ArgumentException("No command given.", "CommandName");
		}

		/// <summary>
		/// Ends the session; the toolbox has already written every change to its file.
		/// </summary>
		public void Quit()
		{
			((ToolBox)windows.toolBox.Object).ToolBoxTabs.Save();
		}

		internal static Exception No()
		{
			return new NotSupportedException("The Visual Studio stand-in offers only the toolbox.");
		}

		EnvDTE.DTE EnvDTE.DTE.DTE { get { return this; } }
		string EnvDTE.DTE.Name { get => throw VisualStudio.DTE.No(); }
		string EnvDTE.DTE.FileName { get => throw VisualStudio.DTE.No(); }
		string EnvDTE.DTE.Version { get => throw VisualStudio.DTE.No(); }
		object EnvDTE.DTE.CommandBars { get => throw VisualStudio.DTE.No(); }
		EnvDTE.Events EnvDTE.DTE.Events { get => throw VisualStudio.DTE.No(); }
		EnvDTE.AddIns EnvDTE.DTE.AddIns { get => throw VisualStudio.DTE.No(); }
		EnvDTE.Window EnvDTE.DTE.MainWindow { get => throw VisualStudio.DTE.No(); }
		EnvDTE.Window EnvDTE.DTE.ActiveWindow { get => throw VisualStudio.DTE.No(); }
		EnvDTE.vsDisplay EnvDTE.DTE.DisplayMode { get => throw VisualStudio.DTE.No(); set => throw VisualStudio.DTE.No(); }
		EnvDTE.Solution EnvDTE.DTE.Solution { get => throw VisualStudio.DTE.No(); }
		EnvDTE.Commands EnvDTE.DTE.Commands { get => throw VisualStudio.DTE.No(); }
		EnvDTE.Properties EnvDTE.DTE.get_Properties(string Category, string Page) => throw VisualStudio.DTE.No();
		EnvDTE.SelectedItems EnvDTE.DTE.SelectedItems { get => throw VisualStudio.DTE.No(); }
		string EnvDTE.DTE.CommandLineArguments { get => throw VisualStudio.DTE.No(); }
		bool EnvDTE.DTE.get_IsOpenFile(string ViewKind, string FileName) => throw VisualStudio.DTE.No();
		int EnvDTE.DTE.LocaleID { get => throw VisualStudio.DTE.No(); }
		EnvDTE.WindowConfigurations EnvDTE.DTE.WindowConfigurations { get => throw VisualStudio.DTE.No(); }
		EnvDTE.Documents EnvDTE.DTE.Documents { get => throw VisualStudio.DTE.No(); }
		EnvDTE.Document EnvDTE.DTE.ActiveDocument { get => throw VisualStudio.DTE.No(); }
		EnvDTE.Globals EnvDTE.DTE.Globals { get => throw VisualStudio.DTE.No(); }
		EnvDTE.StatusBar EnvDTE.DTE.StatusBar { get => throw VisualStudio.DTE.No(); }
		string EnvDTE.DTE.FullName { get => throw VisualStudio.DTE.No(); }
		bool EnvDTE.DTE.UserControl { get => throw VisualStudio.DTE.No(); set => throw VisualStudio.DTE.No(); }
		EnvDTE.ObjectExtenders EnvDTE.DTE.ObjectExtenders { get => throw VisualStudio.DTE.No(); }
		EnvDTE.Find EnvDTE.DTE.Find { get => throw VisualStudio.DTE.No(); }
		EnvDTE.vsIDEMode EnvDTE.DTE.Mode { get => throw VisualStudio.DTE.No(); }
		EnvDTE.ItemOperations EnvDTE.DTE.ItemOperations { get => throw VisualStudio.DTE.No(); }
		EnvDTE.UndoContext EnvDTE.DTE.UndoContext { get => throw VisualStudio.DTE.No(); }
		EnvDTE.Macros EnvDTE.DTE.Macros { get => throw VisualStudio.DTE.No(); }
		object EnvDTE.DTE.ActiveSolutionProjects { get => throw VisualStudio.DTE.No(); }
		EnvDTE.DTE EnvDTE.DTE.MacrosIDE { get => throw VisualStudio.DTE.No(); }
		string EnvDTE.DTE.RegistryRoot { get => throw VisualStudio.DTE.No(); }
		EnvDTE.DTE EnvDTE.DTE.Application { get => throw VisualStudio.DTE.No(); }
		EnvDTE.ContextAttributes EnvDTE.DTE.ContextAttributes { get => throw VisualStudio.DTE.No(); }
		EnvDTE.SourceControl EnvDTE.DTE.SourceControl { get => throw VisualStudio.DTE.No(); }
		bool EnvDTE.DTE.SuppressUI { get => throw VisualStudio.DTE.No(); set => throw VisualStudio.DTE.No(); }
		EnvDTE.Debugger EnvDTE.DTE.Debugger { get => throw VisualStudio.DTE.No(); }
		string EnvDTE.DTE.Edition { get => throw VisualStudio.DTE.No(); }
		object EnvDTE.DTE.GetObject(string Name) => throw VisualStudio.DTE.No();
		EnvDTE.Window EnvDTE.DTE.OpenFile(string ViewKind, string FileName) => throw VisualStudio.DTE.No();
		EnvDTE.wizardResult EnvDTE.DTE.LaunchWizard(string VSZFile, ref object[] ContextParams) => throw VisualStudio.DTE.No();
		string EnvDTE.DTE.SatelliteDllPath(string Path, string Name) => throw VisualStudio.DTE.No();
	}

	public class Windows : EnvDTE.Windows
	{
		/// <summary>
		/// Kind of the toolbox window (vsWindowKindToolbox).
		/// </summary>
		public const string ToolBoxKind = "{B1E99781-AB81-11D0-B683-00AA00A3EE26}";

		readonly DTE dte;
		internal readonly Window toolBox;

		internal Windows(DTE dte)
		{
			this.dte = dte;
			toolBox = new Window(dte, ToolBoxKind, new ToolBox(dte));
		}

		public int Count
		{
			// Count is fixed at 1 because the toolbox is the only window here. In Visual Studio it
			// counts all of the open windows.
			get { return 1; }
		}

		public EnvDTE.DTE DTE
		{
			get { return dte; }
		}

		/// <summary>
		/// Finds a window by its kind or by its 1-based position.
		/// </summary>
		public EnvDTE.Window Item(object index)
		{
			if (index is int && (int)index == 1) return toolBox;
			if (string.Equals(index as string, ToolBoxKind, StringComparison.OrdinalIgnoreCase)) return toolBox;
			throw new ArgumentException("No such window: " + index, "index");
		}

		public IEnumerator GetEnumerator()
		{
			return new object[] { toolBox }.GetEnumerator();
		}

		/// <summary>
		/// Parent throws here, while in Visual Studio it returns the DTE that owns the window
		/// collection.
		/// </summary>
		EnvDTE.DTE EnvDTE.Windows.Parent { get => throw VisualStudio.DTE.No(); }
		EnvDTE.Window EnvDTE.Windows.CreateToolWindow(EnvDTE.AddIn AddInInst, string ProgID, string Caption, string GuidPosition, ref object DocObj) => throw VisualStudio.DTE.No();
		EnvDTE.Window EnvDTE.Windows.CreateLinkedWindowFrame(EnvDTE.Window Window1, EnvDTE.Window Window2, EnvDTE.vsLinkedWindowType Link) => throw VisualStudio.DTE.No();
	}

	public class Window : EnvDTE.Window
	{
		readonly DTE dte;
		readonly string kind;
		readonly object content;

		internal Window(DTE dte, string kind, object content)
		{
			this.dte = dte;
			this.kind = kind;
			this.content = content;
		}

		/// <summary>
		/// Visible only stores the value given and shows or hides nothing. In Visual Studio,
		/// setting it opens or closes the window.
		/// </summary>
		public bool Visible { get; set; }

		public object Object
		{
			get { return content; }
		}

		public EnvDTE.DTE DTE
		{
			get { return dte; }
		}

		public string Kind
		{
			get { return kind; }
		}

		EnvDTE.Windows EnvDTE.Window.Collection { get => throw VisualStudio.DTE.No(); }
		int EnvDTE.Window.Left { get => throw VisualStudio.DTE.No(); set => throw VisualStudio.DTE.No(); }
		int EnvDTE.Window.Top { get => throw VisualStudio.DTE.No(); set => throw VisualStudio.DTE.No(); }
		int EnvDTE.Window.Width { get => throw VisualStudio.DTE.No(); set => throw VisualStudio.DTE.No(); }
		int EnvDTE.Window.Height { get => throw VisualStudio.DTE.No(); set => throw VisualStudio.DTE.No(); }
		EnvDTE.vsWindowState EnvDTE.Window.WindowState { get => throw VisualStudio.DTE.No(); set => throw VisualStudio.DTE.No(); }
		EnvDTE.vsWindowType EnvDTE.Window.Type { get => throw VisualStudio.DTE.No(); }
		EnvDTE.LinkedWindows EnvDTE.Window.LinkedWindows { get => throw VisualStudio.DTE.No(); }
		EnvDTE.Window EnvDTE.Window.LinkedWindowFrame { get => throw VisualStudio.DTE.No(); }
		System.IntPtr EnvDTE.Window.HWnd { get => throw VisualStudio.DTE.No(); }
		string EnvDTE.Window.ObjectKind { get => throw VisualStudio.DTE.No(); }
		object EnvDTE.Window.get_DocumentData(string bstrWhichData) => throw VisualStudio.DTE.No();
		EnvDTE.ProjectItem EnvDTE.Window.ProjectItem { get => throw VisualStudio.DTE.No(); }
		EnvDTE.Project EnvDTE.Window.Project { get => throw VisualStudio.DTE.No(); }
		EnvDTE.Document EnvDTE.Window.Document { get => throw VisualStudio.DTE.No(); }
		object EnvDTE.Window.Selection { get => throw VisualStudio.DTE.No(); }
		bool EnvDTE.Window.Linkable { get => throw VisualStudio.DTE.No(); set => throw VisualStudio.DTE.No(); }
		string EnvDTE.Window.Caption { get => throw VisualStudio.DTE.No(); set => throw VisualStudio.DTE.No(); }
		bool EnvDTE.Window.IsFloating { get => throw VisualStudio.DTE.No(); set => throw VisualStudio.DTE.No(); }
		bool EnvDTE.Window.AutoHides { get => throw VisualStudio.DTE.No(); set => throw VisualStudio.DTE.No(); }
		EnvDTE.ContextAttributes EnvDTE.Window.ContextAttributes { get => throw VisualStudio.DTE.No(); }
		void EnvDTE.Window.SetFocus() => throw VisualStudio.DTE.No();
		void EnvDTE.Window.SetKind(EnvDTE.vsWindowType eKind) => throw VisualStudio.DTE.No();
		void EnvDTE.Window.Detach() => throw VisualStudio.DTE.No();
		void EnvDTE.Window.Attach(System.IntPtr lWindowHandle) => throw VisualStudio.DTE.No();
		void EnvDTE.Window.Activate() => throw VisualStudio.DTE.No();
		void EnvDTE.Window.Close(EnvDTE.vsSaveChanges SaveChanges) => throw VisualStudio.DTE.No();
		void EnvDTE.Window.SetSelectionContainer(ref object[] Objects) => throw VisualStudio.DTE.No();
		void EnvDTE.Window.SetTabPicture(object Picture) => throw VisualStudio.DTE.No();
	}
}
