namespace Welvanix.DisplayLink.Inputs.FLTrackAndField.Properties
{
	/// <summary>
	/// The module's resources (Resources.resx). RunningTrack64 is a blank placeholder for the
	/// module icon.
	/// </summary>
	internal class Resources
	{
		private static System.Resources.ResourceManager resourceMan;

		internal static System.Resources.ResourceManager ResourceManager
		{
			get
			{
				if (resourceMan == null)
				{
					resourceMan = new System.Resources.ResourceManager("Welvanix.DisplayLink.Inputs.FLTrackAndField.Properties.Resources", typeof(Resources).Assembly);
				}
				return resourceMan;
			}
		}

		internal static System.Drawing.Bitmap RunningTrack64
		{
			get { return (System.Drawing.Bitmap) ResourceManager.GetObject("RunningTrack64"); }
		}
	}
}
